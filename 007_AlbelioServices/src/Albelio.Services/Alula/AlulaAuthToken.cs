using System;

namespace Albelio.Services.Alula
{
    public class AlulaAuthToken
    {
        private int _expiresIn;

        /// <summary>
        /// AccessToken could be an integer in UAT but sometimes they return alphanumeric
        /// </summary>
        public string AccessToken { get; set; }
        public string TokenType { get; set; }
        public int ExpiresIn
        {
            get
            {
                return _expiresIn;
            }
            set
            {
                _expiresIn = value;
                ExpiresAtUtc = DateTime.UtcNow.AddSeconds(value);
            }
        }
        public DateTime? ExpiresAtUtc { get; set; }
    }
}
