/*
 * Defines the transaction modes whose names are posted as the gateway's mode field.
 */
namespace Albelio.Plugin.Payments.IxtaVel
{
    public enum TransactMode
    {
        /// <summary>
        /// Value zero, so this is the default when Install leaves the mode unset.
        /// </summary>
        TEST,
        LIVE
    }
}
