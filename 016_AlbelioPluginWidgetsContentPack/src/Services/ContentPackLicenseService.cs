/*
 * Decides whether the plugin is licensed for a store by checking a signed license string saved as
 * the purchase code. ValidateAsync picks the store scope and loads the code, falling back to the
 * all-stores value. It works out the expected store URL and passes both to VerifyLicense.
 * VerifyLicense splits the code into a payload and a signature and checks the RSA signature with a
 * key chosen by the payload's type. It then checks product, store URL, plugin system name,
 * platform version and expiry, in that order, reporting each failure as false with a short reason.
 */
using System.Security.Cryptography;
using Albelio.Core;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Stores;
using Albelio.Services.Plugins;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Albelio.Plugin.Widgets.ContentPack.Services;

public class ContentPackLicenseService : IContentPackLicenseService
{
    private readonly IStoreContext _storeContext;
    private readonly IStoreService _storeService;
    private readonly ISettingService _settingService;
    /// <summary>
    /// Used for any payload whose type is not 'purchase', including an empty type.
    /// </summary>
    private const string TrialPublicKeyPem = """

-----BEGIN PUBLIC KEY-----
MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAjgEENu/Kbo62YLt6cs9I
s5t1BKanBh5iX3SkphIhjXMtBwjGnczOMbUiXSAKsvHRJylh4qCMnGJsvz46j6Ba
aFholgs9WjiM33OmDeHxqf5Qrhvnei2U4/rGXjWELpCz/o2EOEP1a68gR6bGtGDo
tJqJOMTZGd+FzF5JMkqzAxmhkk9XY/L488gEyncqyav3K0rF+68zoc/p9Q2gI4CU
8YEqEg/tcK+Kk+m33FEbClC3nJvg/PrkWKqHfaNwBCHibml38hieFDqKBpx+RSMh
FO6c47OJWUXxaUzUojH66qoEANo63owtId9mBP/LzMJtWGAdFGQGu2mSwyz4YOTH
DQIDAQAB
-----END PUBLIC KEY-----

""";
    /// <summary>
    /// Used only when the trimmed payload type equals 'purchase', ignoring case.
    /// </summary>
    private const string PurchasePublicKeyPem = """

-----BEGIN PUBLIC KEY-----
MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEArhEeceNR9yVEa0SnoiPF
Hr7Of8ItDtjq4xFrZQFNLVu3KimfKzWfYgxodp5PM/tq6bVfyIrvl7tJlq+GetSD
eJUYufp8U9DBBOOgvy990KbAJ5mVidrzxcyDpg+Y2Teawb1AfJrWVhve0Ql/UWa0
hFv3B5x3V9+a8PL9UJQvZ2u5rx1YNQxJQ6hl8N7Pvies9G2SBZ/sYk5GVzh/WhLE
QCRuyfg06S4YtXPYxI6pcsczJ8es4fSnLmnF5fC3vG46HReE2ySMkQtmOxV/kfOQ
NU9szNdFZwq5HWha8ksiiSz5LfRDs7LuAgVshXq4GXiZpEXpdo/Jl7ALwxnHmYRs
swIDAQAB
-----END PUBLIC KEY-----
""";

    public ContentPackLicenseService(IStoreContext storeContext, IStoreService storeService, ISettingService settingService)
    {
        _storeContext = storeContext;
        _storeService = storeService;
        _settingService = settingService;
    }

    /// <summary>
    /// Shape of the signed JSON. Keys missing from the payload keep these defaults, so an absent
    /// product key reads as ContentPack.
    /// </summary>
    private sealed class LicensePayload
    {
        [JsonPropertyName("type")] public string Type { get; set; } = "";
        [JsonPropertyName("product")] public string Product { get; set; } = "ContentPack";
        [JsonPropertyName("storeUrl")] public string StoreUrl { get; set; } = string.Empty;
        [JsonPropertyName("plugin")] public string Plugin { get; set; } = "";
        [JsonPropertyName("albelioVersion")] public string AlbelioVersion { get; set; } = "";
        [JsonPropertyName("expiresUtc")] public string ExpiresUtc { get; set; } = "";
    }

    public async Task<bool> IsLicensedAsync()
    {
        var (ok, _, _) = await ValidateAsync();
        return ok;
    }

    public async Task<(bool ok, string errors, System.DateTime? expiresUtc)> ValidateAsync()
    {
        var currentStore = await _storeContext.GetCurrentStoreAsync();
        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        // Scope 0 means all stores. With no active scope, the current store's id is used, so an
        // active scope of 2 gives 2, and scope 0 with current store 3 gives 3.
        var scope = storeScope > 0 ? storeScope : currentStore.Id;

        var settings = await _settingService.LoadSettingAsync<ContentPackSettings>(scope);

        // Fall back to the global (all stores) purchase code when the store has none.
        var code = (settings.PurchaseCode ?? string.Empty).Trim();

        // Falls back only when the scoped code is blank and the scope is a real store, because
        // scope 0 already holds the global value.
        if (string.IsNullOrWhiteSpace(code) && scope > 0)
        {
            var globalSettings = await _settingService.LoadSettingAsync<ContentPackSettings>(0);
            code = (globalSettings.PurchaseCode ?? string.Empty).Trim();
        }

        if (string.IsNullOrWhiteSpace(code))
            return (false, "PurchaseCode missing", null);

        // Use this site's URL — the license payload's storeUrl must match so that a single
        // purchase license encodes which site it was issued for.
        var storeForUrl = await _storeService.GetStoreByIdAsync(scope) ?? currentStore;
        // Uses the current store when no store has the scope id. The URL is normalized exactly as
        // the payload's is, so the two compare alike.
        var expectedStoreUrl = NormalizeStoreUrl(storeForUrl.Url ?? string.Empty);

        return VerifyLicense(code, expectedStoreUrl);
    }

    /// <summary>
    /// Runs the format checks first, then the signature, then the payload fields. The signature
    /// covers the raw decoded payload bytes, so parsing the JSON first serves only to choose the
    /// key.
    /// </summary>
    private static (bool ok, string errors, System.DateTime? expiresUtc) VerifyLicense(string licenseCode, string expectedStoreUrl)
    {
        try
        {
            // Expected form is base64 payload, a dot, then base64 signature. Empty segments are
            // dropped, so 'a..b' still yields two parts, while three parts fail.
            var parts = licenseCode.Split('.', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
                return (false, "Invalid license format", null);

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

            var payloadJson = Encoding.UTF8.GetString(payloadBytes);
            var payload = JsonSerializer.Deserialize<LicensePayload>(payloadJson);
            if (payload == null)
                return (false, "Payload invalid", null);

            // Any type other than 'purchase' is checked against the trial key, so a payload signed
            // with the other key fails the signature check.
            var publicKeyPem = string.Equals(payload.Type?.Trim(), "purchase", StringComparison.OrdinalIgnoreCase)
                ? PurchasePublicKeyPem
                : TrialPublicKeyPem;

            using (var rsa = RSA.Create())
            {
                rsa.ImportFromPem(publicKeyPem);

                // PKCS#1 v1.5 with SHA-256 over the exact decoded bytes. Re-encoding the JSON
                // would break the match.
                var validSignature = rsa.VerifyData(
                    payloadBytes,
                    sigBytes,
                    HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1
                );

                if (!validSignature)
                    return (false, "Signature invalid", null);
            }

            if (!string.Equals(payload.Product?.Trim(), "ContentPack", StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong product", null);

            // Both URLs are lowercased and trimmed, with the scheme and trailing slashes removed,
            // so only host, port and path must agree.
            var licensedStoreUrl = NormalizeStoreUrl(payload.StoreUrl ?? string.Empty);
            if (string.IsNullOrWhiteSpace(licensedStoreUrl))
                return (false, "Payload StoreUrl missing", null);

            if (!string.Equals(licensedStoreUrl, expectedStoreUrl, StringComparison.OrdinalIgnoreCase))
                return (false, $"License not for this store (licensed={licensedStoreUrl}, expected={expectedStoreUrl})", null);

            var pluginSystemName = GetPluginSystemNameFallback(typeof(ContentPackLicenseService));

            if (!string.Equals(payload.Plugin?.Trim(), pluginSystemName, StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong plugin", null);

            // Platform version the license must be issued for.
            const string albelioVersion = "4.90";
            // The version must equal this constant, ignoring case and surrounding spaces.
            if (!string.Equals(payload.AlbelioVersion?.Trim(), albelioVersion, StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong albelio version", null);

            System.DateTime? expiry = null;
            // A missing or unparsable expiry leaves the license without an end date. With
            // RoundtripKind, a value ending in Z parses as UTC and compares directly with UtcNow.
            if (!string.IsNullOrWhiteSpace(payload.ExpiresUtc) &&
                System.DateTime.TryParse(payload.ExpiresUtc, null,
                    System.Globalization.DateTimeStyles.RoundtripKind, out var exp))
            {
                expiry = exp;
                // An expired result still carries the parsed expiry, while every other failure
                // returns null.
                if (System.DateTime.UtcNow > exp)
                    return (false, "License expired (" + payload.ExpiresUtc + ")", expiry);
            }

            return (true, string.Empty, expiry);
        }
        catch (Exception ex)
        {
            // Any other exception, such as a JSON or key-import error, becomes a false result
            // carrying its message.
            return (false, ex.Message, null);
        }
    }

    /// <summary>
    /// Resolves the plugin system name from any type in the plugin assembly
    /// </summary>
    private static string GetPluginSystemNameFallback(System.Type anyTypeInPlugin)
    {
        var pluginService = EngineContext.Current.Resolve<IPluginService>();
        var plugin = pluginService.FindPluginByTypeInAssembly(anyTypeInPlugin);
        // Returns empty when no plugin owns the type's assembly or it has no descriptor.
        return plugin?.PluginDescriptor?.SystemName ?? "";
    }

    private static string NormalizeStoreUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return string.Empty;

        url = url.Trim().ToLowerInvariant();

        if (url.StartsWith("https://")) url = url.Substring("https://".Length);
        else if (url.StartsWith("http://")) url = url.Substring("http://".Length);

        url = url.TrimEnd('/');
        return url;
    }
}
