using System;
using System.Linq;

namespace Albelio.Plugin.Misc.Punchout
{
    /// <summary>
    /// Contains constant values used by the Punchout plugin.
    /// </summary>
    public static class PunchoutDefaults
    {
        /// <summary>
        /// Gets the plugin system name.
        /// </summary>
        public static string SystemName => "Misc.Punchout";

        /// <summary>
        /// Gets the session attribute key for storing PunchoutSetupRequest XML.
        /// Used when intercepting checkout: save cXML here, redirect to login, then
        /// CustomerLoggedInEvent Action 2 creates a punchout draft from it (same as setuprequest flow).
        /// </summary>
        public static string PunchoutSetupRequestAttribute => "PunchoutSetupRequest";

        /// <summary>
        /// Gets the session attribute key for storing PunchoutSessionID.
        /// </summary>
        public static string PunchoutSessionIdAttribute => "PunchoutSessionId";

        /// <summary>
        /// Gets the session attribute key for storing SignedSessionToken (from constructSignedSessionToken).
        /// </summary>
        public static string PunchoutSessionTokenAttribute => "PunchoutSessionToken";

        /// <summary>
        /// Gets the session attribute key for storing ApiKey from SetupRequest Header.
        /// </summary>
        public static string PunchoutApiKeyAttribute => "PunchoutApiKey";

        /// <summary>
        /// Gets the session attribute key for storing ReturnUrl (gateway callback URL).
        /// </summary>
        public static string PunchoutReturnUrlAttribute => "PunchoutReturnUrl";

        /// <summary>
        /// Gets the session attribute key for storing OriginalUsername.
        /// </summary>
        public static string PunchoutOriginalUsernameAttribute => "PunchoutOriginalUsername";

        /// <summary>
        /// Gets the session attribute key for storing GatewayBaseUrl.
        /// </summary>
        public static string PunchoutGatewayBaseUrlAttribute => "PunchoutGatewayBaseUrl";

        /// <summary>
        /// Gets the session attribute key for storing the PunchoutOperation parsed from HookUrl.
        /// </summary>
        public static string PunchoutOperationAttribute => "PunchoutOperation";

        /// <summary>
        /// Session timeout in hours.
        /// </summary>
        public static int SessionTimeoutHours => 24;

        /// <summary>
        /// Gets the session attribute key for storing the raw PunchoutSetupRequest XML.
        /// </summary>
        public static string PunchoutPendingAttribute => "Punchout:Pending";

        /// <summary>
        /// Gets the session attribute key for storing the pre-punchout cart/wishlist snapshot.
        /// </summary>
        public static string PunchoutSnapshotAttribute => "Punchout:Snapshot";

        /// <summary>
        /// Gets the session attribute key for storing the store ID.
        /// </summary>
        public static string PunchoutStoreIdAttribute => "Punchout:StoreId";

        /// <summary>
        /// Gets the session attribute key for disabling cart merge for next login.
        /// </summary>
        public static string DisableCartMergeForNextLoginAttribute => "DisableCartMergeForNextLogin";

        /// <summary>
        /// Gets the session attribute key for storing the login token.
        /// </summary>
        public static string PunchoutLoginTokenAttribute => "Punchout:LoginToken";

        /// <summary>
        /// Gets the session attribute key for storing the token expiry UTC timestamp.
        /// </summary>
        public static string PunchoutTokenExpiryUtcAttribute => "Punchout:TokenExpiryUtc";
    }
}
