namespace Albelio.Core.Domain.Directory
{
    /// <summary>
    /// Represents a currency
    /// </summary>
    public partial class Currency : BaseEntity
    {
        public string Name { get; set; }

        public string CurrencyCode { get; set; }
    }
}
