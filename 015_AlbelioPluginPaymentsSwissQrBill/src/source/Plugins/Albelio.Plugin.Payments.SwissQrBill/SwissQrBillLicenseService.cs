/*
 * Decides whether the plugin is licensed for the current store by checking a purchase code from
 * the payment settings. ValidateAsync first requires Live to be on and a non-blank code, then
 * normalizes the current store's URL and passes both to VerifyLicense. VerifyLicense splits the
 * code into a Base64 payload and a Base64 signature, and verifies the signature with the embedded
 * RSA public key. Only then does it parse the payload as JSON and compare product, store URL,
 * plugin system name and version in that order. The first failure comes back as a (false, message)
 * pair, and IsLicensedAsync keeps only the flag.
 */
using System;
using System.Threading.Tasks;
using Albelio.Core;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Payments.SwissQrBill;
using Albelio.Services.Plugins;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

public class SwissQrBillLicenseService : ISwissQrBillLicenseService
{
    private readonly IStoreContext _storeContext;
    private readonly SwissQrBillPaymentSettings _settings;

    // RSA public key (PEM). Plugin enthält NUR den public key.
    private const string PublicKeyPem = "\r\n-----BEGIN PUBLIC KEY-----\r\nMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEArhEeceNR9yVEa0SnoiPF\r\nHr7Of8ItDtjq4xFrZQFNLVu3KimfKzWfYgxodp5PM/tq6bVfyIrvl7tJlq+GetSD\r\neJUYufp8U9DBBOOgvy990KbAJ5mVidrzxcyDpg+Y2Teawb1AfJrWVhve0Ql/UWa0\r\nhFv3B5x3V9+a8PL9UJQvZ2u5rx1YNQxJQ6hl8N7Pvies9G2SBZ/sYk5GVzh/WhLE\r\nQCRuyfg06S4YtXPYxI6pcsczJ8es4fSnLmnF5fC3vG46HReE2ySMkQtmOxV/kfOQ\r\nNU9szNdFZwq5HWha8ksiiSz5LfRDs7LuAgVshXq4GXiZpEXpdo/Jl7ALwxnHmYRs\r\nswIDAQAB\r\n-----END PUBLIC KEY-----\r\n";

    public SwissQrBillLicenseService(IStoreContext storeContext, SwissQrBillPaymentSettings settings)
    {
        _storeContext = storeContext;
        _settings = settings;
    }

    public async Task<bool> IsLicensedAsync()
    {
        (bool ok, _) = await ValidateAsync();
        return ok;
    }

    public async Task<(bool ok, string error)> ValidateAsync()
    {
        // This is checked before the code, so with Live off even a correct purchase code yields
        // false.
        if (!_settings.Live)
            return (false, "Live=false");

        // A null code counts as empty, and trimming keeps stray whitespace from the settings out
        // of the split below.
        var code = (_settings.PurchaseCode ?? string.Empty).Trim();
        if (string.IsNullOrWhiteSpace(code))
            return (false, "PurchaseCode missing");

        // Store URL normalisieren (ReadOnly ist ok, wir brauchen nur die URL)
        var store = await _storeContext.GetCurrentStoreAsync();
        // A missing store or URL yields an empty expected URL, which never matches, because the
        // licensed URL must be non-blank.
        var expectedStoreUrl = NormalizeStoreUrl(store?.Url ?? string.Empty);

        return VerifyLicense(code, expectedStoreUrl);
    }

    private static (bool Valid, string Error) VerifyLicense(string licenseCode, string expectedStoreUrl)
    {
        try
        {
            // With RemoveEmptyEntries, "a..b" still gives two parts, while "a.b.c" gives three and
            // is rejected.
            var parts = licenseCode.Split('.', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
                return (false, "Invalid license format");

            byte[] payloadBytes;
            byte[] sigBytes;

            try
            {
                // The signature covers these decoded payload bytes, not the Base64 text, so the
                // payload is verified before it is parsed.
                payloadBytes = Convert.FromBase64String(parts[0]);
                sigBytes = Convert.FromBase64String(parts[1]);
            }
            catch
            {
                return (false, "Invalid base64");
            }

            // Signatur prüfen (RSA SHA256)
            using (var rsa = RSA.Create())
            {
                // albelio ist net6/etc: importFromPem ist dort verfügbar
                rsa.ImportFromPem(PublicKeyPem);
                var ok = rsa.VerifyData(payloadBytes, sigBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                if (!ok)
                    return (false, "Signature invalid");
            }

            // Payload lesen
            var payloadJson = Encoding.UTF8.GetString(payloadBytes);
            // Properties absent from the JSON keep the initializer values in LicensePayload, and a
            // JSON literal null yields null.
            var payload = JsonSerializer.Deserialize<LicensePayload>(payloadJson);

            if (payload == null)
                return (false, "Payload invalid");

            // 1) Produkt prüfen
            var product = (payload.Product ?? string.Empty).Trim();
            if (!string.Equals(product, "SwissQrBill", StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong product");

            // 2) StoreUrl prüfen
            var licensedStoreUrl = NormalizeStoreUrl(payload.StoreUrl ?? string.Empty);
            if (string.IsNullOrWhiteSpace(licensedStoreUrl))
                return (false, "Payload StoreUrl missing");
            if (!string.Equals(licensedStoreUrl, expectedStoreUrl, StringComparison.OrdinalIgnoreCase))
                return (false, $"License not for this store (licensed={licensedStoreUrl}, expected={expectedStoreUrl})");

            // 3) Plugin prüfen
            var pluginSystem = GetPluginSystemNameFallback(typeof(SwissQrBillLicenseService));
            var licensedPlugin = payload.Plugin?.Trim();
            // The expected name is resolved at run time and is "" when the plugin can't be found.
            // A null payload value never equals it.
            if (!string.Equals(licensedPlugin, pluginSystem, StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong plugin");

            // 4) AlbelioVersion prüfen (falls im Code je das hier gebunden werden soll. Aktuell auf 4.50 fest verdrahtet.
            var albelioVersion = "4.50";
            var licensedAlbelioVersion = (payload.AlbelioVersion ?? string.Empty).Trim();
            if (!string.Equals(licensedAlbelioVersion, albelioVersion, StringComparison.OrdinalIgnoreCase))
                return (false, "Wrong albelio version");

            return (true, string.Empty);
        }
        catch (Exception ex)
        {
            // Exceptions from PEM import, JSON parsing or plugin lookup become a false result that
            // carries the exception message.
            return (false, ex.Message);
        }
    }

    /// <summary>
    /// The method is static and has no injected services, so it resolves IPluginService through the
    /// engine's service locator.
    /// </summary>
    private static string GetPluginSystemNameFallback(Type anyTypeInPlugin)
    {
        // 1) Plugin Service holen
        var pluginService = EngineContext.Current.Resolve<IPluginService>();
        var plugin = pluginService.FindPluginByTypeInAssembly(anyTypeInPlugin);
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
    /// Shape of the signed JSON payload, whose lowercase property names are mapped through
    /// JsonPropertyName.
    /// </summary>
    private sealed class LicensePayload
    {
        [JsonPropertyName("product")]
        public string Product { get; set; } = "SwissQrBill";

        [JsonPropertyName("storeUrl")]
        public string StoreUrl { get; set; } = string.Empty;

        [JsonPropertyName("plugin")]
        public string Plugin { get; set; } = "";

        [JsonPropertyName("albelioVersion")]
        public string AlbelioVersion { get; set; } = "";
    }
}
