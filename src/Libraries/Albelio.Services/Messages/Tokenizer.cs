using System.Collections.Generic;
using System.Web;

namespace Albelio.Services.Messages
{
    /// <summary>
    /// Replaces the %tokens% of a template with their values (HTML encoded where asked)
    /// </summary>
    public partial class Tokenizer : ITokenizer
    {
        public virtual string Replace(string template, IEnumerable<Token> tokens, bool htmlEncode)
        {
            if (string.IsNullOrEmpty(template))
                return template;

            foreach (var token in tokens)
            {
                var value = token.Value ?? "";
                if (htmlEncode && !token.NeverHtmlEncoded)
                    value = HttpUtility.HtmlEncode(value);
                template = template.Replace("%" + token.Key + "%", value);
            }

            return template;
        }
    }
}
