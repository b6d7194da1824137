/*
 * Holds the fields returned by the gateway. ValidateConsistent hashes all of them except Hash, in
 * declared order plus the private key. ProcessPaymentResult reads Optional1 as the order GUID and
 * parses Amount with the invariant culture.
 */
namespace Albelio.Plugin.Payments.IPay
{
    public class IPayPaymentResult
    {
        public string SiteCode { get; set; }
        public string TransactionId { get; set; }
        public string TransactionReference { get; set; }
        public string Amount { get; set; }
        public string Status { get; set; }
        public string Optional1 { get; set; }
        public string Optional2 { get; set; }
        public string Optional3 { get; set; }
        public string Optional4 { get; set; }
        public string Optional5 { get; set; }
        public string CurrencyCode { get; set; }
        public bool IsTest { get; set; }
        public string StatusMessage { get; set; }
        public string Hash { get; set; }
    }
}
