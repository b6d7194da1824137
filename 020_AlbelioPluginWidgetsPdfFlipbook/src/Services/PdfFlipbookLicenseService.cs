/*
 * Decides whether the flipbook plugin holds a valid license for the store being configured. It
 * does this by checking a signed license code from the plugin settings. ValidateAsync picks the
 * settings scope, reads the stored purchase code (falling back to the scope-0 settings), and works
 * out the store URL the license must name. VerifyLicense then runs the checks in a fixed order:
 * format, base64, payload JSON, RSA signature, product, store URL, plugin system name, platform
 * version and expiry. Each check stops at the first failure and returns a short reason.
 * IsLicensedAsync reduces that result to a bool, and no state is kept between calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Stores;
using Albelio.Services.Plugins;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Services;

public class PdfFlipbookLicenseService : IPdfFlipbookLicenseService
{
    private readonly IStoreContext _storeContext;
    private readonly IStoreService _storeService;
    private readonly ISettingService _settingService;

    /// <summary>
    /// Trial and purchase licenses are signed with different keys; VerifyLicense picks one of these
    /// two PEM blocks from the payload's type field before checking the signature.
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

    private const string PurchasePublicKeyPem = @"
-----BEGIN PUBLIC KEY-----
MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEArhEeceNR9yVEa0SnoiPF
Hr7Of8ItDtjq4xFrZQFNLVu3KimfKzWfYgxodp5PM/tq6bVfyIrvl7tJlq+GetSD
eJUYufp8U9DBBOOgvy990KbAJ5mVidrzxcyDpg+Y2Teawb1AfJrWVhve0Ql/UWa0
hFv3B5x3V9+a8PL9UJQvZ2u5rx1YNQxJQ6hl8N7Pvies9G2SBZ/sYk5GVzh/WhLE
QCRuyfg06S4YtXPYxI6pcsczJ8es4fSnLmnF5fC3vG46HReE2ySMkQtmOxV/kfOQ
NU9szNdFZwq5HWha8ksiiSz5LfRDs7LuAgVshXq4GXiZpEXpdo/Jl7ALwxnHmYRs
swIDAQAB
-----END PUBLIC KEY-----
";

    public PdfFlipbookLicenseService(
        IStoreContext storeContext,
        IStoreService storeService,
        ISettingService settingService)
    {
        _storeContext = storeContext;
        _storeService = storeService;
        _settingService = settingService;
    }

    /// <summary>
    /// Discards the message and expiry, so callers needing the failure reason should call
    /// ValidateAsync instead.
    /// </summary>
    public async Task<bool> IsLicensedAsync()
    {
        var (isValid, _, _) = await ValidateAsync();
        return isValid;
    }

    public async Task<(bool IsValid, string Message, DateTime? ExpiresUtc)> ValidateAsync()
    {
        var currentStore = await _storeContext.GetCurrentStoreAsync();
        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        // A positive admin scope wins; scope 0 means no store is selected, so the current store's
        // id is used, e.g. storeScope 0 with current store 3 gives scope 3.
        var scope = storeScope > 0 ? storeScope : currentStore.Id;

        var settings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(scope);

        // كد لايسنس باید «برای همهٔ فروشگاه‌ها» فعال باشد: ابتدا کد ذخیره‌شده برای فروشگاه فعلی،
        // سپس در صورت خالی بودن، کد ذخیره‌شده در scope عمومی (_0).
        var code = (settings.PurchaseCode ?? string.Empty).Trim();
        // With scope 3 and an empty code, the code from scope 0 is used; scope is 0 only when the
        // current store id is 0, and then the global load would just repeat itself.
        if (string.IsNullOrWhiteSpace(code) && scope > 0)
        {
            var globalSettings = await _settingService.LoadSettingAsync<PdfFlipbookSettings>(0);
            code = (globalSettings.PurchaseCode ?? string.Empty).Trim();
        }

        if (string.IsNullOrWhiteSpace(code))
        {
            return (false, "PurchaseCode missing", null);
        }

        // تطبیق URL لایسنس با URL فروشگاهی که کد در scope آن ذخیره شده، نه فقط فروشگاه فعلی.
        var storeForUrl = await _storeService.GetStoreByIdAsync(scope) ?? currentStore;
        var expectedStoreUrl = NormalizeStoreUrl(storeForUrl.Url ?? string.Empty);

        return VerifyLicense(code, expectedStoreUrl);
    }

    /// <summary>
    /// Every path returns a tuple instead of throwing; the outer catch turns unexpected errors into
    /// their exception message.
    /// </summary>
    private static (bool IsValid, string Message, DateTime? ExpiresUtc) VerifyLicense(string licenseCode, string expectedStoreUrl)
    {
        try
        {
            // The code must be two non-empty dot-separated base64 segments, a JSON payload and its
            // signature; empty segments are dropped, so "a..b" still counts as two parts.
            var parts = licenseCode.Split('.', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
                return (false, "Invalid license format", null);

            byte[] payloadBytes;
            byte[] signatureBytes;

            try
            {
                payloadBytes = Convert.FromBase64String(parts[0]);
                signatureBytes = Convert.FromBase64String(parts[1]);
            }
            catch
            {
                return (false, "Invalid base64", null);
            }

            var payloadJson = Encoding.UTF8.GetString(payloadBytes);
            // Deserialization throws on malformed JSON, which the outer catch reports; fields
            // missing from the JSON keep the defaults set in LicensePayload.
            var payload = JsonSerializer.Deserialize<LicensePayload>(payloadJson);

            if (payload == null)
                return (false, "Payload invalid", null);

            // Any type other than "trial", including a missing one that defaults to "purchase",
            // selects the purchase key.
            var pem = string.Equals(payload.Type?.Trim(), "trial", StringComparison.OrdinalIgnoreCase)
                ? TrialPublicKeyPem
                : PurchasePublicKeyPem;

            using (var rsa = RSA.Create())
            {
                rsa.ImportFromPem(pem);

                // Signs over the raw decoded payload bytes, not the re-serialized object, so the
                // bytes must match exactly what was signed.
                var ok = rsa.VerifyData(payloadBytes, signatureBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                if (!ok)
                    return (false, "Signature invalid", null);
            }

            if (!string.Equals(payload.Product?.Trim(), "PdfFlipbook", StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong product", null);

            var storeUrl = NormalizeStoreUrl(payload.StoreUrl ?? string.Empty);

            if (string.IsNullOrWhiteSpace(storeUrl))
                return (false, "Payload StoreUrl missing", null);

            if (!string.Equals(storeUrl, expectedStoreUrl, StringComparison.OrdinalIgnoreCase))
                return (false, $"License not for this store (licensed={storeUrl}, expected={expectedStoreUrl})", null);

            // The plugin name is read from the loaded plugin's descriptor; if the plugin cannot be
            // found it is empty and only a payload with an empty or missing plugin field matches.
            var pluginSystemName = GetPluginSystemNameFallback(typeof(PdfFlipbookLicenseService));
            if (!string.Equals(payload.Plugin?.Trim(), pluginSystemName, StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong plugin", null);

            // Matched exactly after trimming, so a license issued for any other platform version
            // string is rejected.
            var expectedVersion = "4.90";

            if (!string.Equals(payload.AlbelioVersion?.Trim(), expectedVersion, StringComparison.OrdinalIgnoreCase))
            {
                return (false, "Wrong albelio version", null);
            }

            DateTime? expiresUtc = null;
            // No expiry field means a license that never expires; RoundtripKind keeps a trailing Z
            // as UTC so the comparison with UtcNow is not shifted by local time.
            if (!string.IsNullOrWhiteSpace(payload.ExpiresUtc))
            {
                if (DateTime.TryParse(
                        payload.ExpiresUtc,
                        null,
                        System.Globalization.DateTimeStyles.RoundtripKind,
                        out var expDt))
                {
                    expiresUtc = expDt;
                    if (DateTime.UtcNow > expDt)
                        return (false, "License expired (" + payload.ExpiresUtc + ")", null);
                }
            }

            return (true, string.Empty, expiresUtc);
        }
        catch (Exception ex)
        {
            return (false, ex.Message, null);
        }
    }

    /// <summary>
    /// نام پلاگین از ResourceKeys می‌آید و ممکن است با فاصله باشد.
    /// SystemName واقعی پلاگین را از متادیتا تشخیص می‌دهیم.
    /// </summary>
    private static string GetPluginSystemNameFallback(Type anyTypeInPlugin)
    {
        // Resolved from the global engine container because this static helper has no injected
        // services.
        var ps = EngineContext.Current.Resolve<IPluginService>();
        var plugin = ps.FindPluginByTypeInAssembly(anyTypeInPlugin);

        return plugin?.PluginDescriptor?.SystemName ?? "";
    }


    private static string NormalizeStoreUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return string.Empty;

        url = url.Trim().ToLowerInvariant();

        if (url.StartsWith("https://"))
            url = url.Substring("https://".Length);
        else if (url.StartsWith("http://"))
            url = url.Substring("http://".Length);

        url = url.TrimEnd('/');
        return url;
    }

    /// <summary>
    /// Field names are bound by JsonPropertyName, so the JSON keys are case-sensitive camelCase;
    /// the defaults apply when a key is absent.
    /// </summary>
    private sealed class LicensePayload
    {
        [JsonPropertyName("type")]
        public string Type { get; set; } = "purchase";

        [JsonPropertyName("product")]
        public string Product { get; set; } = "PdfFlipbook";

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
