namespace Albelio.Core.Domain.Payment
{
    /// <summary>
    /// How patients pay their consultations
    /// </summary>
    public enum PaymentMethod
    {
        /// <summary>
        /// Paid from a mobilPay wallet: an unpaid consultation's payment is expired when it is cancelled
        /// </summary>
        Wallet = 1
    }
}
