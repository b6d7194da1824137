/*
 * Finds the license code for the active configuration scope or the current store, with a fallback
 * to the global code, then verifies it against that store's normalized URL. IsLicensedAsync keeps
 * only the flag; VerifyLicense parses the code, checks the signature with the key its type claim
 * selects, and stops at the first failing claim, whose text becomes the message.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Albelio.Core;
using Albelio.Services.Configuration;
using Albelio.Services.Stores;

namespace Albelio.Plugin.Widgets.Video.Services;

/// <summary>
/// Checks the license code of the settings: signed by the vendor (trial or purchase key), for this
/// product, plugin, platform version and store URL, and not expired
/// </summary>
public class VideoLicenseService : IVideoLicenseService
{
    /// <summary>
    /// Public verification key for trial licenses.
    /// </summary>
    private const string TrialPublicKeyPem = @"
-----BEGIN PUBLIC KEY-----
MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAjgEENu/Kbo62YLt6cs9I
s5t1BKanBh5iX3SkphIhjXMtBwjGnczOMbUiXSAKsvHRJylh4qCMnGJsvz46j6Ba
aFholgs9WjiM33OmDeHxqf5Qrhvnei2U4/rGXjWELpCz/o2EOEP1a68gR6bGtGDo
tJqJOMTZGd+FzF5JMkqzAxmhkk9XY/L488gEyncqyav3K0rF+68zoc/p9Q2gI4CU
8YEqEg/tcK+Kk+m33FEbClC3nJvg/PrkWKqHfaNwBCHibml38hieFDqKBpx+RSMh
FO6c47OJWUXxaUzUojH66qoEANo63owtId9mBP/LzMJtWGAdFGQGu2mSwyz4YOTH
DQIDAQAB
-----END PUBLIC KEY-----
";

    /// <summary>
    /// Public verification key for purchase licenses. Distinct from the trial key.
    /// </summary>
    private const string PurchasePublicKeyPem = @"
-----BEGIN PUBLIC KEY-----
MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEArhEeceNR9yVEa0SnoiPF
Hr7Of8ItDtjq4xFrZQFNLVu3KimfKzWfYgxodp5PM/tq6bVfyIrvl7tJlq+GetSD
eJUYufp8U9DBBOOgvy990KbAJ5mVidrzxcyDpg+Y2Teawb1AfJrWVhve0Ql/UWa0
hFv3B5x3V9+a8PL9UJQvZ2u5rx1YNQxJQ6hl8N7Pvies9G2SBZ/sYk5GVzh/WhLE
QCRuyfg06S4YtXPYxI6pcsczJ8es4fSnLmnF5fC3vG46HReE2ySMkQtmOxV/kfOQ
NU9szNdFZwq5HWha8ksiiSz5LfRDs7LuAgVshXq4GXiZpEXpdo/Jl7ALwxnHmYRs
swIDAQAB
-----END PUBLIC KEY-----";

    private readonly IStoreContext _storeContext;
    private readonly IStoreService _storeService;
    private readonly ISettingService _settingService;

    public VideoLicenseService(IStoreContext storeContext, IStoreService storeService, ISettingService settingService)
    {
        _storeContext = storeContext;
        _storeService = storeService;
        _settingService = settingService;
    }

    public async Task<bool> IsLicensedAsync()
    {
        var (ok, _, _) = await ValidateAsync();
        return ok;
    }

    public async Task<(bool IsValid, string Message, DateTime? ExpiresAt)> ValidateAsync()
    {
        var currentStore = await _storeContext.GetCurrentStoreAsync();
        // The active scope configuration wins; when it is 0 the current store's id is used
        // instead.
        int storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        int scope = storeScope > 0 ? storeScope : currentStore.Id;

        // The license stored at that scope, with a fallback to the global scope (0).
        var settings = await _settingService.LoadSettingAsync<VideoSettings>(scope);
        var code = (settings.PurchaseCode ?? string.Empty).Trim();
        // A blank code at a store scope falls back to the global code; at scope 0 nothing further
        // is tried.
        if (string.IsNullOrWhiteSpace(code) && scope > 0)
        {
            var globalSettings = await _settingService.LoadSettingAsync<VideoSettings>(0);
            code = (globalSettings.PurchaseCode ?? string.Empty).Trim();
        }
        if (string.IsNullOrWhiteSpace(code)) return (false, "PurchaseCode missing", null);

        // The expected URL comes from the scoped store, or the current store if no store has that
        // id; a missing URL normalizes to an empty string, which never matches because blank
        // licensed URLs are refused first.
        var storeForUrl = await _storeService.GetStoreByIdAsync(scope) ?? currentStore;
        string expectedStoreUrl = NormalizeStoreUrl(storeForUrl?.Url ?? string.Empty);

        return VerifyLicense(code, expectedStoreUrl);
    }

    /// <summary>
    /// Verifies the license signature, product, store URL, plugin, albelio version and expiry claims.
    /// The "type" claim selects the verification key: "purchase" uses the purchase key, anything else the trial key.
    /// </summary>
    private static (bool IsValid, string Message, DateTime? ExpiresAt) VerifyLicense(string licenseCode, string expectedStoreUrl)
    {
        try
        {
            // Payload and signature are base64 texts joined by a dot; empty pieces are dropped, so
            // two dots in a row still leave two parts, while three parts are refused.
            var parts = licenseCode.Split('.', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2) return (false, "Invalid license format", null);

            byte[] payloadBytes;
            byte[] sigBytes;
            try
            {
                payloadBytes = Convert.FromBase64String(parts[0]);
                sigBytes = Convert.FromBase64String(parts[1]);
            }
            catch
            {
                return (false, "Invalid base64", null);
            }

            // Invalid JSON throws and is caught below; the JSON literal null gives "Payload
            // invalid"; claims absent from the JSON keep their empty-string defaults.
            var payload = JsonSerializer.Deserialize<LicensePayload>(System.Text.Encoding.UTF8.GetString(payloadBytes));
            if (payload == null) return (false, "Payload invalid", null);

            var publicKeyPem = string.Equals(payload.Type?.Trim(), "purchase", StringComparison.OrdinalIgnoreCase)
                ? PurchasePublicKeyPem
                : TrialPublicKeyPem;

            using (var rsa = System.Security.Cryptography.RSA.Create())
            {
                rsa.ImportFromPem(publicKeyPem);
                // The signature covers the raw decoded payload bytes with SHA-256 and PKCS#1 v1.5
                // padding, so any change to the payload text fails it.
                if (!rsa.VerifyData(payloadBytes, sigBytes, System.Security.Cryptography.HashAlgorithmName.SHA256,
                        System.Security.Cryptography.RSASignaturePadding.Pkcs1))
                    return (false, "Signature invalid", null);
            }

            // Claims are compared after trimming and ignoring case in this order: product Video,
            // store URL, plugin system name, version 4.90, so the first mismatch names the
            // refusal.
            if (!string.Equals(payload.Product?.Trim(), "Video", StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong product", null);

            string licensedStoreUrl = NormalizeStoreUrl(payload.StoreUrl ?? string.Empty);
            if (string.IsNullOrWhiteSpace(licensedStoreUrl)) return (false, "Payload StoreUrl missing", null);
            if (!string.Equals(licensedStoreUrl, expectedStoreUrl, StringComparison.OrdinalIgnoreCase))
                return (false, $"License not for this store (licensed={licensedStoreUrl}, expected={expectedStoreUrl})", null);

            if (!string.Equals(payload.Plugin?.Trim(), VideoDefaults.SystemName, StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong plugin", null);

            if (!string.Equals(payload.AlbelioVersion?.Trim(), "4.90", StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong albelio version", null);

            DateTime? expires = null;
            // Expiry is optional: an empty or unparseable value skips the check and reports no
            // date; a parsed date earlier than the current UTC time refuses the license but still
            // reports that date.
            if (!string.IsNullOrWhiteSpace(payload.ExpiresUtc) &&
                DateTime.TryParse(payload.ExpiresUtc, null, System.Globalization.DateTimeStyles.RoundtripKind, out var exp))
            {
                expires = exp;
                if (DateTime.UtcNow > exp)
                    return (false, "License expired (" + payload.ExpiresUtc + ")", expires);
            }

            return (true, string.Empty, expires);
        }
        catch (Exception ex)
        {
            // Any other exception, for example from a malformed key or JSON, becomes a refusal
            // carrying the exception's message.
            return (false, ex.Message, null);
        }
    }

    private static string NormalizeStoreUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url)) return string.Empty;
        url = url.Trim().ToLowerInvariant();
        if (url.StartsWith("https://")) url = url.Substring("https://".Length);
        else if (url.StartsWith("http://")) url = url.Substring("http://".Length);
        return url.TrimEnd('/');
    }

    /// <summary>
    /// Bound by exact lower camel case JSON names under the default serializer options; the
    /// empty-string defaults keep the Trim calls from meeting null unless the JSON sets a claim to
    /// null.
    /// </summary>
    private sealed class LicensePayload
    {
        [JsonPropertyName("type")]
        public string Type { get; set; } = "";
        [JsonPropertyName("product")]
        public string Product { get; set; } = "";
        [JsonPropertyName("storeUrl")]
        public string StoreUrl { get; set; } = string.Empty;
        [JsonPropertyName("plugin")]
        public string Plugin { get; set; } = "";
        [JsonPropertyName("albelioVersion")]
        public string AlbelioVersion { get; set; } = "";
        [JsonPropertyName("expiresUtc")]
        public string ExpiresUtc { get; set; } = "";
    }
}
