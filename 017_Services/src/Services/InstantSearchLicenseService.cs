/*
 * Decides whether the InstantSearch plugin is licensed for the store being configured or served.
 * ValidateWithDebugAsync picks a store scope and reads the purchase code from that scope's
 * settings, falling back to the all-stores scope 0. It then normalizes the store URL and passes
 * both values to VerifyLicense. VerifyLicense decodes the code into a payload and a signature and
 * verifies the RSA signature with a key chosen by the payload type. It then checks product, store
 * URL, plugin system name, platform version and expiry in that order, returning the first failure
 * it finds. IsLicensedAsync and ValidateAsync return narrower views of the same result.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Albelio.Core;
using Albelio.Services.Configuration;
using Albelio.Services.Stores;

namespace Albelio.Plugin.Widgets.InstantSearch.Services;

public class InstantSearchLicenseService : IInstantSearchLicenseService
{
    private readonly IStoreContext _storeContext;
    private readonly IStoreService _storeService;
    private readonly ISettingService _settingService;

    /// <summary>
    /// PEM key used for every payload whose type is not "purchase", including a missing or empty
    /// type.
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
    /// PEM key used only when the trimmed payload type equals "purchase", ignoring case.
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

    public InstantSearchLicenseService(
        IStoreContext storeContext,
        IStoreService storeService,
        ISettingService settingService)
    {
        _storeContext = storeContext;
        _storeService = storeService;
        _settingService = settingService;
    }

    public async Task<bool> IsLicensedAsync()
    {
        // True only when every check in VerifyLicense passed; the error text and expiry are
        // dropped.
        var (ok, _, _) = await ValidateAsync();
        return ok;
    }

    public async Task<(bool ok, string error, DateTime? expiresUtc)> ValidateAsync()
    {
        // Discards the debug summary; the error text and expiry pass through unchanged.
        var (ok, error, expiresUtc, _) = await ValidateWithDebugAsync();
        return (ok, error, expiresUtc);
    }

    public async Task<(bool ok, string error, DateTime? expiresUtc, string debug)> ValidateWithDebugAsync()
    {
        var adminStoreId = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var currentStore = await _storeContext.GetCurrentStoreAsync();
        // A positive admin scope wins; otherwise, including scope 0 (all stores), the current
        // store's id is used.
        var storeScope = adminStoreId > 0 ? adminStoreId : currentStore.Id;

        var settings = await _settingService.LoadSettingAsync<InstantSearchSettings>(storeScope);
        var licenseCode = (settings.PurchaseCode ?? string.Empty).Trim();
        // An empty code at a store scope falls back to the all-stores settings; at scope 0 the
        // reload is skipped because it would read the same values.
        if (string.IsNullOrWhiteSpace(licenseCode) && storeScope > 0)
        {
            var globalSettings = await _settingService.LoadSettingAsync<InstantSearchSettings>(0);
            licenseCode = (globalSettings.PurchaseCode ?? string.Empty).Trim();
        }

        if (string.IsNullOrWhiteSpace(licenseCode))
            return (false, "PurchaseCode missing", null, string.Empty);

        // If no store exists for the scope id, the current store's URL is compared instead.
        var store = await _storeService.GetStoreByIdAsync(storeScope) ?? currentStore;
        var expectedStoreUrl = NormalizeStoreUrl(store?.Url ?? string.Empty);
        return VerifyLicense(licenseCode, expectedStoreUrl);
    }

    private static (bool ok, string error, DateTime? expiresUtc, string debug) VerifyLicense(
        string licenseCode,
        string expectedStoreUrl)
    {
        try
        {
            // Expects exactly "payload.signature"; empty segments are dropped, so "a..b" still
            // yields two parts while "a.b.c" is rejected.
            var parts = licenseCode.Split('.', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
                return (false, "Invalid license format", null, string.Empty);

            byte[] payloadBytes;
            byte[] signatureBytes;

            // Both segments must use the standard base64 alphabet; any decode failure maps to a
            // single error.
            try
            {
                payloadBytes = Convert.FromBase64String(parts[0]);
                signatureBytes = Convert.FromBase64String(parts[1]);
            }
            catch
            {
                return (false, "Invalid base64", null, string.Empty);
            }

            var payloadJson = Encoding.UTF8.GetString(payloadBytes);
            // A JSON literal null gives a null payload, while malformed JSON throws and reaches
            // the outer catch.
            var payload = JsonSerializer.Deserialize<LicensePayload>(payloadJson);
            if (payload == null)
                return (false, "Payload invalid", null, string.Empty);

            // Puts the signed values beside the locally expected ones; returned as debug text for
            // every result after the payload parses.
            var expected =
                $"type={payload.Type}, product={payload.Product}, storeUrl={payload.StoreUrl}, " +
                $"plugin={payload.Plugin}, albelioVersion={payload.AlbelioVersion}, expiresUtc={payload.ExpiresUtc} " +
                $"| expectedStoreUrl={expectedStoreUrl}, expectedPlugin={GetPluginSystemNameFallback(typeof(InstantSearchLicenseService))}, " +
                $"expectedAlbelioVersion={AlbelioVersion.CURRENT_VERSION}";

            // ✅ SELECT PUBLIC KEY BASED ON LICENSE TYPE
            var publicKeyPem = string.Equals(payload.Type?.Trim(), "purchase", StringComparison.OrdinalIgnoreCase)
                ? PurchasePublicKeyPem
                : TrialPublicKeyPem;

            using (var rsa = RSA.Create())
            {
                // The signature covers the raw decoded payload bytes, not re-serialized JSON, so
                // any change to those bytes fails verification.
                rsa.ImportFromPem(publicKeyPem);

                var valid = rsa.VerifyData(
                    payloadBytes,
                    signatureBytes,
                    HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1);

                if (!valid)
                    return (false, "Signature invalid", null, expected);
            }

            if (!string.Equals(payload.Product?.Trim(), "InstantSearch", StringComparison.OrdinalIgnoreCase))
                return (false, $"Wrong product (got '{payload.Product}', expected 'InstantSearch')", null, expected);

            // Both sides go through NormalizeStoreUrl, so scheme, letter case and trailing slashes
            // don't matter, but subdomains, ports and paths must match.
            var licensedStoreUrl = NormalizeStoreUrl(payload.StoreUrl ?? string.Empty);
            if (string.IsNullOrWhiteSpace(licensedStoreUrl))
                return (false, "Payload StoreUrl missing", null, expected);
            if (!string.Equals(licensedStoreUrl, expectedStoreUrl, StringComparison.OrdinalIgnoreCase))
                return (false, $"License not for this store (licensed={licensedStoreUrl}, expected={expectedStoreUrl})", null, expected);

            // Resolved on every call from the engine's plugin service; it is an empty string when
            // no plugin descriptor is found.
            var expectedPluginSystemName = GetPluginSystemNameFallback(typeof(InstantSearchLicenseService));
            if (!string.Equals(payload.Plugin?.Trim(), expectedPluginSystemName, StringComparison.OrdinalIgnoreCase))
                return (false, $"Wrong plugin (got '{payload.Plugin}', expected '{expectedPluginSystemName}')", null, expected);

            var expectedAlbelioVersion = AlbelioVersion.CURRENT_VERSION;
            // An exact string match, so a license is valid only for one platform version.
            if (!string.Equals(payload.AlbelioVersion?.Trim(), expectedAlbelioVersion, StringComparison.OrdinalIgnoreCase))
                return (false, $"Wrong albelio version (got '{payload.AlbelioVersion}', expected '{expectedAlbelioVersion}')", null, expected);

            DateTime? expires = null;
            // An empty or unparsable expiry leaves expires null and the license has no end date;
            // RoundtripKind keeps a trailing Z as UTC.
            if (!string.IsNullOrWhiteSpace(payload.ExpiresUtc)
                && DateTime.TryParse(payload.ExpiresUtc, null, System.Globalization.DateTimeStyles.RoundtripKind, out var exp))
            {
                expires = exp;
                if (DateTime.UtcNow > exp)
                    return (false, "License expired (" + payload.ExpiresUtc + ")", expires, expected);
            }

            return (true, string.Empty, expires, expected);
        }
        catch (Exception ex)
        {
            // Any other exception, such as malformed JSON or a failed key import, becomes a
            // failure carrying its message and no debug text.
            return (false, ex.Message, null, string.Empty);
        }
    }

    /// <summary>
    /// Finds the plugin whose assembly contains the given type through the service locator; returns
    /// an empty string when no plugin or descriptor is found.
    /// </summary>
    private static string GetPluginSystemNameFallback(Type anyTypeInPlugin)
    {
        var pluginService = Albelio.Core.Infrastructure.EngineContext.Current.Resolve<Albelio.Services.Plugins.IPluginService>();
        return pluginService.FindPluginByTypeInAssembly(anyTypeInPlugin)?.PluginDescriptor?.SystemName ?? "";
    }

    private static string NormalizeStoreUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return string.Empty;
        url = url.Trim().ToLowerInvariant();
        if (url.StartsWith("https://")) url = url["https://".Length..];
        else if (url.StartsWith("http://")) url = url["http://".Length..];
        return url.TrimEnd('/');
    }

    /// <summary>
    /// Signed license body. Each property binds to the exact JSON key named on it, and a missing
    /// key keeps the empty default. An explicit JSON null sets the property to null, which the ?.
    /// checks in VerifyLicense tolerate.
    /// </summary>
    private sealed class LicensePayload
    {
        [JsonPropertyName("type")]
        public string Type { get; set; } = "";

        [JsonPropertyName("product")]
        public string Product { get; set; } = "";

        [JsonPropertyName("storeUrl")]
        public string StoreUrl { get; set; } = "";

        [JsonPropertyName("plugin")]
        public string Plugin { get; set; } = "";

        [JsonPropertyName("albelioVersion")]
        public string AlbelioVersion { get; set; } = "";

        [JsonPropertyName("expiresUtc")]
        public string ExpiresUtc { get; set; } = "";
    }
}
