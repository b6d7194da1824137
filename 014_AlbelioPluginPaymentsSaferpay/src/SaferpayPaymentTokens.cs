/*
 * Keeps named string tokens in one static dictionary, so every instance reads and writes the same
 * entries, while PdtToken is an ordinary per-instance property.
 */
using Albelio.Core.Configuration;
using System.Collections.Generic;

namespace Albelio.Plugin.Payments.Saferpay
{
    /// <summary>
    /// Holds named payment tokens shared across the Saferpay payment plugin
    /// </summary>
    public class SaferpayPaymentTokens : ISettings
    {
        public string PdtToken { get; set; }

        public static Dictionary<string, string> tokens = new Dictionary<string, string>();

        public void SetToken(string parametrName, string paramValue)
        {
            // Indexer assignment adds a new name or replaces the earlier value for that name.
            SaferpayPaymentTokens.tokens[parametrName] = paramValue;
        }

        public string GetToken(string parametrName)
        {
            // An unknown name returns null instead of letting the indexer throw
            // KeyNotFoundException.
            if (SaferpayPaymentTokens.tokens.ContainsKey(parametrName))
                return SaferpayPaymentTokens.tokens[parametrName];
            else
                return null;
        }
    }
}
