/*
 * Carries the external provider's system name and the claims gathered for a user during OAuth
 * sign-in. The name is fixed at construction. Claims build up through AddClaim in a list that is
 * created on first use.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Albelio.Services.Authentication.External
{
    /// <summary>
    /// Parameters for OAuth authentication
    /// </summary>
    [Serializable]
    public class OAuthAuthenticationParameters : OpenAuthenticationParameters
    {
        /// <summary>
        /// Create instance
        /// </summary>
        /// <param name="providerSystemName">The name of external authentication method provider</param>
        public OAuthAuthenticationParameters(string providerSystemName)
        {
            this._providerSystemName = providerSystemName;
        }

        private readonly string _providerSystemName;
        /// <summary>
        /// Stays null until the first AddClaim call.
        /// </summary>
        private IList<UserClaims> _claims;

        /// <summary>
        /// Returns null, not an empty list, when no claim was added, so readers must check for
        /// null.
        /// </summary>
        public override IList<UserClaims> UserClaims
        {
            get
            {
                return _claims;
            }
        }

        /// <summary>
        /// Appends without any duplicate or null check, so the same claim added twice appears
        /// twice.
        /// </summary>
        public void AddClaim(UserClaims claim)
        {
            if (_claims == null)
            {
                _claims = new List<UserClaims>();
            }

            this._claims.Add(claim);
        }

        public override string ProviderSystemName
        {
            get
            {
                return _providerSystemName;
            }
        }
    }
}
