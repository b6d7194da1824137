using System.Collections.Generic;

namespace Albelio.Services.Messages
{
    /// <summary>
    /// Replaces the %tokens% of a template
    /// </summary>
    public partial interface ITokenizer
    {
        string Replace(string template, IEnumerable<Token> tokens, bool htmlEncode);
    }
}
