/*
 * Lists three payment outcomes; Complete is 0, Cancelled 1, Error 2.
 */
namespace Albelio.Plugin.Payments.IPay
{
    public enum IPayPaymentStatus
    {
        Complete = 0,
        Cancelled,
        Error
    }
}
