using System.Collections.Generic;

namespace Albelio.Plugin.Misc.Punchout.Models
{
    /// <summary>
    /// The cart as form fields for the ERP's return URL, or why there is none
    /// </summary>
    public class PunchoutCheckoutResult
    {
        public bool Success { get; set; }

        public string ErrorMessage { get; set; }

        public string ReturnUrl { get; set; }

        public Dictionary<string, string> FormData { get; set; } = new();

        public string Message { get; set; }
    }
}
