/*
 * Decides whether the plugin is licensed for the current store. ValidateAsync loads the settings
 * for the active store scope and requires Live to be true and a non-blank purchase code. It then
 * verifies the code as a base64 payload plus an RSA signature made with the embedded public key. A
 * verified payload must name this product, this store's URL, this plugin's system name and the
 * fixed platform version, and must not be past any parseable expiry. IsLicensedAsync keeps only
 * the boolean, and VerifyLicense turns every failure into false plus a short reason.
 */
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Plugins;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Albelio.Plugin.Widgets.CProductPDF.Services
{
    public class CProductPDFLicenseService : ICProductPDFLicenseService
    {
        // Public Key released by the generator
        private const string PublicKeyPem = @"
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

        private readonly IStoreContext _storeContext;
        private readonly ISettingService _settingService;

        public CProductPDFLicenseService(IStoreContext storeContext, ISettingService settingService)
        {
            _storeContext = storeContext;
            _settingService = settingService;
        }

        // Public: Used by controller (refresh after save, etc.)
        public async Task<bool> IsLicensedAsync()
        {
            // The reason is discarded; callers needing it call ValidateAsync directly.
            var (ok, _reason) = await ValidateAsync();
            return ok;
        }

        // Public: Used by controller to show warning banner when blocked
        public async Task<(bool ok, string reason)> ValidateAsync()
        {
            // Settings come from the admin's active store scope, while the URL compared later
            // comes from the current store.
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<CProductPDFSettings>(storeScope);

            if (!settings.Live)
                return (false, "Live=false");

            // A null code becomes empty, and the trimmed value is what gets split and verified.
            var code = (settings.PurchaseCode ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(code))
                return (false, "PurchaseCode missing");

            var store = await _storeContext.GetCurrentStoreAsync();
            // A missing store or URL gives an empty expected URL. Such a URL can never match,
            // because an empty licensed URL is rejected earlier.
            var expectedStoreUrl = NormalizeStoreUrl(store?.Url ?? string.Empty);

            return VerifyLicense(code, expectedStoreUrl);
        }

        private static (bool ok, string reason) VerifyLicense(string licenseCode, string expectedStoreUrl)
        {
            try
            {
                // The code must have the form payload.signature. RemoveEmptyEntries means a
                // leading, trailing or doubled dot still yields two parts.
                var parts = licenseCode.Split('.', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2)
                    return (false, "Invalid license format");

                byte[] payloadBytes;
                byte[] signatureBytes;

                try
                {
                    // This separate catch gives malformed base64 its own reason instead of the
                    // outer catch's exception message.
                    payloadBytes = Convert.FromBase64String(parts[0]);
                    signatureBytes = Convert.FromBase64String(parts[1]);
                }
                catch
                {
                    return (false, "Invalid base64");
                }

                // The signature is checked over the raw payload bytes before any JSON parsing,
                // using SHA-256 with PKCS#1 v1.5 padding. A code signed any other way fails here.
                using (var rsa = RSA.Create())
                {
                    rsa.ImportFromPem(PublicKeyPem.AsSpan());
                    var ok = rsa.VerifyData(
                        payloadBytes,
                        signatureBytes,
                        HashAlgorithmName.SHA256,
                        RSASignaturePadding.Pkcs1);

                    if (!ok)
                        return (false, "Signature invalid");
                }

                var payloadJson = Encoding.UTF8.GetString(payloadBytes);
                // Property names map through JsonPropertyName. The JSON literal null yields null,
                // while malformed JSON throws and reaches the outer catch.
                var payload = JsonSerializer.Deserialize<LicensePayload>(payloadJson);
                if (payload == null)
                    return (false, "Payload invalid");

                // 1) Product
                if (!string.Equals(payload.Product?.Trim(), "CProductPDF", StringComparison.OrdinalIgnoreCase))
                    return (false, "Wrong product");

                // 2) Store URL bind
                var licensedStoreUrl = NormalizeStoreUrl(payload.StoreUrl ?? string.Empty);
                // The emptiness check is made after normalization, so a value made only of a
                // scheme and slashes counts as missing.
                if (string.IsNullOrWhiteSpace(licensedStoreUrl))
                    return (false, "Payload StoreUrl missing");

                // Both sides go through NormalizeStoreUrl, so URLs that differ only in case,
                // http/https scheme or trailing slashes still match.
                if (!string.Equals(licensedStoreUrl, expectedStoreUrl, StringComparison.OrdinalIgnoreCase))
                    return (false, $"License not for this store (licensed={licensedStoreUrl}, expected={expectedStoreUrl})");


                // The system name is looked up at run time from the plugin that owns this
                // assembly, and becomes an empty string if none is found.
                var expectedPlugin = GetPluginSystemNameFallback(typeof(CProductPDFLicenseService));
                if (!string.Equals(payload.Plugin?.Trim(), expectedPlugin, StringComparison.OrdinalIgnoreCase))
                    return (false, "Wrong plugin");

                // 3) Albelio version (must match exactly what was licensed)
                var expectedAlbelioVersion = "4.50";
                // This is an exact string comparison, so a payload value of 4.5 does not match
                // 4.50.
                if (!string.Equals(payload.AlbelioVersion?.Trim(), expectedAlbelioVersion, StringComparison.OrdinalIgnoreCase))
                    return (false, $"Wrong albelio version");

                // 4) Expiry
                if (!string.IsNullOrWhiteSpace(payload.ExpiresUtc) &&
                    DateTime.TryParse(payload.ExpiresUtc, null, System.Globalization.DateTimeStyles.RoundtripKind, out var exp))
                {
                    // The expiry is optional: an empty or unparseable ExpiresUtc skips this check.
                    // RoundtripKind keeps a trailing Z as UTC before the comparison with UtcNow.
                    if (DateTime.UtcNow > exp)
                        return (false, "License expired (" + payload.ExpiresUtc + ")");
                }

                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                // Any unexpected exception, for example from PEM import or JSON parsing, becomes a
                // false result with its message as the reason.
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// Fallback - im Service: Plugin SystemName aus PluginDescriptor holen
        /// Fallback im Service (kein PluginManager nötig):
        /// Liest SystemName über PluginService + IPlugin.
        /// </summary>
        private static string GetPluginSystemNameFallback(Type anyTypeInPlugin)
        {
            // The method is static and has no injected services, so IPluginService is resolved
            // from the engine container.
            var pluginService = EngineContext.Current.Resolve<IPluginService>();
            var plugin = pluginService.FindPluginByTypeInAssembly(anyTypeInPlugin);

            // IPlugin hat PluginDescriptor -> PluginDescriptorBaseInfo hat SystemName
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

        /// <summary>
        /// Defaults apply to properties absent from the JSON. A payload with no product field keeps
        /// CProductPDF and passes the product check, while the other fields stay empty.
        /// </summary>
        private sealed class LicensePayload
        {
            [JsonPropertyName("product")]
            public string Product { get; set; } = "CProductPDF";

            [JsonPropertyName("storeUrl")]
            public string StoreUrl { get; set; } = string.Empty;

            [JsonPropertyName("plugin")]
            public string Plugin { get; set; } = ""; // SystemName

            [JsonPropertyName("albelioVersion")]
            public string AlbelioVersion { get; set; } = "";

            [JsonPropertyName("expiresUtc")]
            public string ExpiresUtc { get; set; } = "";
        }
    }
}
