/*
 * Loads the license code for a store scope, falls back to the global code, and checks it against
 * the normalized URL of that store. IsLicensedAsync reduces the result to its flag, while
 * VerifyLicense parses the code, checks the signature and stops at the first failed claim,
 * returning that failure's text.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Albelio.Core;
using Albelio.Services.Configuration;
using Albelio.Services.Stores;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Services;

/// <summary>
/// Checks the license code of the settings: signed by the vendor (trial or purchase key), for this
/// product, plugin, platform version and store URL, and not expired. The second value of the check is
/// the reason why a code is refused.
/// </summary>
public class RadialumeSliderLicenseService : IRadialumeSliderLicenseService
{
    /// <summary>
    /// Verification key for every license whose type claim is not "purchase", including one with no
    /// type at all.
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
-----END PUBLIC KEY-----";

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

    public RadialumeSliderLicenseService(IStoreContext storeContext, IStoreService storeService, ISettingService settingService)
    {
        _storeContext = storeContext;
        _storeService = storeService;
        _settingService = settingService;
    }

    /// <summary>
    /// Passes no scope, so the check runs for the current store.
    /// </summary>
    public async Task<bool> IsLicensedAsync()
    {
        var (isLicensed, _, _) = await ValidateAsync();
        return isLicensed;
    }

    /// <summary>
    /// A positive storeScope selects that store; zero or less falls back to the current store's id.
    /// </summary>
    public async Task<(bool IsLicensed, string? EmailAccount, DateTime? ValidUntil)> ValidateAsync(int storeScope = 0)
    {
        var currentStore = await _storeContext.GetCurrentStoreAsync();
        var scope = storeScope > 0 ? storeScope : currentStore.Id;

        // The license stored at that scope, with a fallback to the global scope (0).
        var code = ((await _settingService.LoadSettingAsync<RadialumeSliderSettings>(scope)).PurchaseCode ?? string.Empty).Trim();
        // A blank code at a store scope is replaced by the global code; when the scope is already
        // 0 there is nothing further to try.
        if (string.IsNullOrWhiteSpace(code) && scope > 0)
            code = ((await _settingService.LoadSettingAsync<RadialumeSliderSettings>(0)).PurchaseCode ?? string.Empty).Trim();
        if (string.IsNullOrWhiteSpace(code))
            return (false, "PurchaseCode missing", null);

        // The expected URL comes from the scoped store, or from the current store when no store
        // has that id.
        var storeForUrl = await _storeService.GetStoreByIdAsync(scope) ?? currentStore;
        return VerifyLicense(code, NormalizeStoreUrl(storeForUrl?.Url));
    }

    /// <summary>
    /// The "type" claim selects the verification key: "purchase" uses the purchase key, anything else the trial key.
    /// </summary>
    private static (bool, string, DateTime?) VerifyLicense(string licenseCode, string expectedStoreUrl)
    {
        try
        {
            // The code is base64 payload and base64 signature joined by a dot; empty pieces are
            // dropped, so "a..b" still gives two parts, while "a.b.c" is refused.
            var parts = licenseCode.Split('.', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
                return (false, "Invalid license format", null);

            byte[] payloadBytes, signatureBytes;
            try
            {
                payloadBytes = Convert.FromBase64String(parts[0]);
                signatureBytes = Convert.FromBase64String(parts[1]);
            }
            catch
            {
                return (false, "Invalid base64", null);
            }

            // Malformed JSON throws and ends in the outer catch; the JSON literal null yields the
            // "Payload invalid" result instead.
            var payload = JsonSerializer.Deserialize<LicensePayload>(Encoding.UTF8.GetString(payloadBytes));
            if (payload == null)
                return (false, "Payload invalid", null);

            using (var rsa = RSA.Create())
            {
                // The signature covers the raw decoded payload bytes with SHA-256 and PKCS#1 v1.5
                // padding, so any change to the payload text makes it fail.
                rsa.ImportFromPem(string.Equals(payload.Type?.Trim(), "purchase", StringComparison.OrdinalIgnoreCase) ? PurchasePublicKeyPem : TrialPublicKeyPem);
                if (!rsa.VerifyData(payloadBytes, signatureBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                    return (false, "Signature invalid", null);
            }

            if (!string.Equals(payload.Product?.Trim(), "RadialumeSlider", StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong product", null);

            // Both sides are normalized first, so scheme, case and trailing slashes do not matter;
            // a payload without a store URL is refused before any comparison.
            var licensedStoreUrl = NormalizeStoreUrl(payload.StoreUrl);
            if (string.IsNullOrWhiteSpace(licensedStoreUrl))
                return (false, "Payload StoreUrl missing", null);
            if (!string.Equals(licensedStoreUrl, expectedStoreUrl, StringComparison.OrdinalIgnoreCase))
                return (false, $"License not for this store (licensed={licensedStoreUrl}, expected={expectedStoreUrl})", null);

            if (!string.Equals(payload.Plugin?.Trim(), RadialumeSliderDefaults.SystemName, StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong plugin", null);

            // Only a platform version claim equal to 4.90, after trimming and ignoring case,
            // passes.
            if (!string.Equals(payload.AlbelioVersion?.Trim(), "4.90", StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong albelio version", null);

            // A missing or unparseable expiry leaves the license without an end date; a parsed
            // date earlier than the current UTC time refuses it but still reports that date.
            DateTime? expires = null;
            if (DateTime.TryParse(payload.ExpiresUtc, null, System.Globalization.DateTimeStyles.RoundtripKind, out var exp))
            {
                expires = exp;
                if (DateTime.UtcNow > exp)
                    return (false, "License expired (" + payload.ExpiresUtc + ")", expires);
            }

            return (true, string.Empty, expires);
        }
        catch (Exception ex)
        {
            // Any other exception, such as a key import or JSON error, becomes a refusal whose
            // text is the exception message.
            return (false, ex.Message, null);
        }
    }

    private static string NormalizeStoreUrl(string url)
    {
        url = (url ?? string.Empty).Trim().ToLowerInvariant();
        if (url.StartsWith("https://")) url = url["https://".Length..];
        else if (url.StartsWith("http://")) url = url["http://".Length..];
        return url.TrimEnd('/');
    }

    /// <summary>
    /// Claims bind only to these exact lower camel case JSON names under the default serializer
    /// options; absent claims stay null.
    /// </summary>
    private sealed class LicensePayload
    {
        [JsonPropertyName("type")] public string Type { get; set; }
        [JsonPropertyName("product")] public string Product { get; set; }
        [JsonPropertyName("storeUrl")] public string StoreUrl { get; set; }
        [JsonPropertyName("plugin")] public string Plugin { get; set; }
        [JsonPropertyName("albelioVersion")] public string AlbelioVersion { get; set; }
        [JsonPropertyName("expiresUtc")] public string ExpiresUtc { get; set; }
    }
}
