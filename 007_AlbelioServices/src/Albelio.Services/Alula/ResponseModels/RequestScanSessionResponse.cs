using System;

namespace Albelio.Services.Alula.ResponseModels
{
    /// <summary>
    /// This payload will be returned to the calling client when the request for a new scan session
    /// is read
    /// </summary>
    public class RequestScanSessionResponse
    {
        /// <summary>
        /// This is the ID of the session being initiated, do not ignore it but you can use it how you prefer
        /// </summary>
        public Guid SessionId { get; set; }
        /// <summary>
        /// If success, this is the url the customer should be redirected to
        /// </summary>
        public Uri RedirectUrl { get; set; }
        public bool ScanAllowed { get; set; }
        /// <summary>
        /// If error, this field will hold relevant info
        /// </summary>
        public string ErrorMessage { get; set; }
        public DateTime? LastScan { get; set; } 
    }
}
