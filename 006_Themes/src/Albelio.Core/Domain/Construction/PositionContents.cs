namespace Albelio.Core.Domain.Construction
{
    public partial class PositionContents : BaseEntity
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name { get; set; }
    }
}
