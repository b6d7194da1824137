using System.Text.RegularExpressions;

namespace Albelio.Services.Helpers
{
    public static class CharacterReplaceHelper
    {
        /// <summary>
        /// The text without its HTML tags
        /// </summary>
        public static string StripHTML(string input)
        {
            return string.IsNullOrEmpty(input) ? input : Regex.Replace(input, "<.*?>", string.Empty);
        }
    }
}
