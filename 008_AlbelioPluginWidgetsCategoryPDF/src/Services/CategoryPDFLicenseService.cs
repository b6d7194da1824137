/*
 * Decides whether the plugin is licensed for the current store. ValidateAsync loads
 * CategoryPDFSettings for the active store scope, requires Live to be true and a non-blank
 * PurchaseCode, then passes the code and the normalized URL of the current store to VerifyLicense.
 * That method checks an RSA SHA-256 PKCS#1 signature over a base64 payload using the embedded
 * public key, parses the payload as JSON and compares product, store URL, plugin system name and
 * platform version, then the expiry if one is given. Every failed check returns false with a
 * reason, and IsLicensedAsync keeps only the flag.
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
using Albelio.Services.Plugins;

namespace Albelio.Plugin.Widgets.CategoryPDF.Services
{
    public class CategoryPDFLicenseService : ICategoryPDFLicenseService
    {
        private readonly IStoreContext _storeContext;
        private readonly ISettingService _settingService;

        // Public key auf deinem Shop (nicht Private Key!)
        private const string PublicKeyPem =
            "\r\n-----BEGIN PUBLIC KEY-----\r\nMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEArhEeceNR9yVEa0SnoiPF\r\nHr7Of8ItDtjq4xFrZQFNLVu3KimfKzWfYgxodp5PM/tq6bVfyIrvl7tJlq+GetSD\r\neJUYufp8U9DBBOOgvy990KbAJ5mVidrzxcyDpg+Y2Teawb1AfJrWVhve0Ql/UWa0\r\nhFv3B5x3V9+a8PL9UJQvZ2u5rx1YNQxJQ6hl8N7Pvies9G2SBZ/sYk5GVzh/WhLE\r\nQCRuyfg06S4YtXPYxI6pcsczJ8es4fSnLmnF5fC3vG46HReE2ySMkQtmOxV/kfOQ\r\nNU9szNdFZwq5HWha8ksiiSz5LfRDs7LuAgVshXq4GXiZpEXpdo/Jl7ALwxnHmYRs\r\nswIDAQAB\r\n-----END PUBLIC KEY-----\r\n";

        public CategoryPDFLicenseService(IStoreContext storeContext, ISettingService settingService)
        {
            _storeContext = storeContext;
            _settingService = settingService;
        }

        /// <summary>
        /// Nothing is cached, so every call reloads the settings and verifies the signature again.
        /// </summary>
        public async Task<bool> IsLicensedAsync()
        {
            var result = await ValidateAsync();
            return result.isLicensed;
        }

        /// <summary>
        /// The cheap settings checks come first, so no cryptography runs while Live is off or the
        /// code is blank.
        /// </summary>
        public async Task<(bool isLicensed, string reason)> ValidateAsync()
        {
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<CategoryPDFSettings>(storeScope);

            if (!settings.Live)
                return (false, "Live=false");

            // A null code becomes empty, and trimming removes whitespace around a pasted code
            // before it is split.
            var code = (settings.PurchaseCode ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(code))
                return (false, "PurchaseCode missing");

            var store = await _storeContext.GetCurrentStoreAsync();
            // With no current store the expected URL is empty, and since the payload URL must be
            // non-blank, the store comparison then always fails.
            var expectedStoreUrl = NormalizeStoreUrl(store?.Url ?? string.Empty);

            return VerifyLicense(code, expectedStoreUrl);
        }

        private static (bool ok, string reason) VerifyLicense(string licenseCode, string expectedStoreUrl)
        {
            try
            {
                // The code must be "payload.signature". RemoveEmptyEntries means "a..b" still
                // yields two parts, while "a.b.c" yields three and is rejected; base64 text has no
                // dots, so the split is unambiguous.
                var parts = licenseCode.Split('.', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2) return (false, "Invalid license format");

                byte[] payloadBytes;
                byte[] sigBytes;
                try
                {
                    // A bad base64 string throws FormatException, which is caught here so the
                    // reason names the format rather than falling to the outer catch.
                    payloadBytes = Convert.FromBase64String(parts[0]);
                    sigBytes = Convert.FromBase64String(parts[1]);
                }
                catch
                {
                    return (false, "Invalid base64");
                }

                using (var rsa = RSA.Create())
                {
                    rsa.ImportFromPem(PublicKeyPem);

                    // The signature is verified over the raw decoded payload bytes before any JSON
                    // is read, so no field is used from a payload whose signature does not match.
                    var ok = rsa.VerifyData(payloadBytes, sigBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    if (!ok) return (false, "Signature invalid");
                }

                var json = Encoding.UTF8.GetString(payloadBytes);
                // A JSON null literal gives null; malformed JSON throws and ends in the outer
                // catch with its message as the reason.
                var payload = JsonSerializer.Deserialize<LicensePayload>(json);
                if (payload == null) return (false, "Payload invalid");

                // 1) Product muss stimmen
                if (!string.Equals(payload.Product?.Trim(), "CategoryPDF", StringComparison.OrdinalIgnoreCase))
                    return (false, "Wrong product");

                // 2) StoreUrl muss matchen
                var licensedStore = NormalizeStoreUrl(payload.StoreUrl ?? string.Empty);
                if (string.IsNullOrWhiteSpace(licensedStore))
                    return (false, "Payload StoreUrl missing");

                if (!string.Equals(licensedStore, expectedStoreUrl, StringComparison.OrdinalIgnoreCase))
                    return (false, $"License not for this store (licensed={licensedStore}, expected={expectedStoreUrl})");

                // 3) Plugin/albelioVersion muss stimmen
                var pluginName = GetPluginSystemNameFallback(typeof(CategoryPDFLicenseService));

                if (!string.Equals(payload.Plugin?.Trim(), pluginName, StringComparison.OrdinalIgnoreCase))
                    return (false, "Wrong plugin");

                // The version must match CURRENT_VERSION exactly, ignoring case, so a license only
                // passes on that one platform version.
                if (!string.Equals(payload.AlbelioVersion?.Trim(), AlbelioVersion.CURRENT_VERSION, StringComparison.OrdinalIgnoreCase))
                    return (false, "Wrong albelio version");

                // 4) Expiry
                if (!string.IsNullOrWhiteSpace(payload.ExpiresUtc))
                {
                    // RoundtripKind reads a value ending in Z as UTC, and a value with no offset
                    // stays unspecified and is compared to UtcNow as it stands.
                    if (DateTime.TryParse(payload.ExpiresUtc, null, System.Globalization.DateTimeStyles.RoundtripKind, out var expires))
                        if (DateTime.UtcNow > expires)
                            return (false, "License expired (" + payload.ExpiresUtc + ")");
                }

                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                // Any unexpected exception, such as from the PEM import or the JSON parse, becomes
                // false with its message, so validation does not throw to callers.
                return (false, ex.Message);
            }
        }

        private static string GetPluginSystemNameFallback(Type anyTypeInPlugin)
        {
            // The method is static and has no injected services, so the plugin service is resolved
            // from the engine on each verification.
            var pluginService = EngineContext.Current.Resolve<IPluginService>();
            var plugin = pluginService.FindPluginByTypeInAssembly(anyTypeInPlugin);
            // Returns an empty string when no plugin is found for the assembly or it has no
            // descriptor.
            return plugin?.PluginDescriptor?.SystemName ?? "";
        }

        private static string NormalizeStoreUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return string.Empty;

            url = url.Trim().ToLowerInvariant();

            // Protocol weg (http:// oder https://)
            if (url.StartsWith("https://")) url = url.Substring("https://".Length);
            else if (url.StartsWith("http://")) url = url.Substring("http://".Length);

            // Slash weg
            url = url.TrimEnd('/');

            return url;
        }

        /// <summary>
        /// The JSON keys are camelCase names mapped onto these properties, and a key absent from
        /// the payload keeps the default shown.
        /// </summary>
        private sealed class LicensePayload
        {
            [JsonPropertyName("product")]
            public string Product { get; set; } = "CategoryPDF";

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
}
