namespace Albelio.Services.Messages
{
    /// <summary>
    /// A token of a template: %Key% is replaced with the value
    /// </summary>
    public sealed class Token
    {
        public Token(string key, string value, bool neverHtmlEncoded = false)
        {
            Key = key;
            Value = value;
            NeverHtmlEncoded = neverHtmlEncoded;
        }

        public string Key { get; }

        public string Value { get; }

        /// <summary>
        /// Whether the value is inserted as it is even where the template's values are HTML encoded
        /// </summary>
        public bool NeverHtmlEncoded { get; }

        public override string ToString() => $"{Key}: {Value}";
    }
}
