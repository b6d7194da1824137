namespace Albelio.Services.Payments
{
    /// <summary>
    /// Represents a payment method type
    /// </summary>
    public enum PaymentMethodType
    {
        Unknown = 0,
        Standard = 10,
        Redirection = 15,
        Button = 20
    }
}
