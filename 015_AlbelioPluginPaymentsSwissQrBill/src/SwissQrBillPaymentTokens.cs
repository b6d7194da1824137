/*
 * Keeps named string tokens as one JSON object inside a settings record. Each write reloads the
 * whole dictionary, sets one entry and saves the record through the setting service.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Albelio.Core.Configuration;
using Albelio.Services.Configuration;

namespace Albelio.Plugin.Payments.SwissQrBill
{
    public class SwissQrBillPaymentTokens : ISettings
    {
        public string PdtToken { get; set; }
        public string TokensJson { get; set; }

        public async Task SetTokenAsync(string parameterName, string paramValue, ISettingService settingService)
        {
            // An empty string or the JSON literal null starts an empty dictionary. A repeated name
            // overwrites the earlier value.
            var tokens = !string.IsNullOrEmpty(TokensJson) ? JsonSerializer.Deserialize<Dictionary<string, string>>(TokensJson) ?? new Dictionary<string, string>() : new Dictionary<string, string>();
            tokens[parameterName] = paramValue;

            TokensJson = JsonSerializer.Serialize(tokens);

            await settingService.SaveSettingAsync(this);
        }

        public string GetToken(string parameterName)
        {
            if (string.IsNullOrEmpty(TokensJson))
                return null;

            var tokens = JsonSerializer.Deserialize<Dictionary<string, string>>(TokensJson);

            // Returns null for an absent name or JSON null.
            return tokens?.TryGetValue(parameterName, out var token) == true ? token : null;
        }
    }
}
