/*
 * Receives the JSON body of the GetTransaction response. VerifyResultUsingApi compares only its
 * Status with the returned Status, ignoring case.
 */
using System;

namespace Albelio.Plugin.Payments.IPay
{
    public class IPayTransaction
    {
        public string TransactionId { get; set; }
        public string MerchantCode { get; set; }
        public string SiteCode { get; set; }
        public string TransactionReference { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Amount { get; set; }
        public string Status { get; set; }
        public string StatusMessage { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime PaymentDate { get; set; }
    }
}
