/*
 * Customer settings: password storage format, phone and two-factor options, and a lockout
 * threshold.
 */
using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Customers
{
    /// <summary>
    /// Customer settings
    /// </summary>
    public class CustomerSettings : ISettings
    {
        /// <summary>
        /// Without a stored value, passwords default to hashed and 5 failed tries are allowed.
        /// </summary>
        public PasswordFormat DefaultPasswordFormat { get; set; } = PasswordFormat.Hashed;

        public bool PhoneEnabled { get; set; }

        public bool PhoneRequired { get; set; }

        public bool TwoFactorAuthenticationEnabled { get; set; }

        public int MaxFailedLoginTriesAllowed { get; set; } = 5;
    }
}
