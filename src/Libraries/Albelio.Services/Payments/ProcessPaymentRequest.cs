namespace Albelio.Services.Payments
{
    /// <summary>
    /// Represents a payment info holder
    /// </summary>
    public partial class ProcessPaymentRequest
    {
    }
}
