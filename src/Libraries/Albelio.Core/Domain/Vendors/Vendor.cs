namespace Albelio.Core.Domain.Vendors
{
    /// <summary>
    /// Represents a vendor (a customer who is one sees only its own figures)
    /// </summary>
    public partial class Vendor : BaseEntity
    {
        public string Name { get; set; }

        public bool Active { get; set; }

        public bool Deleted { get; set; }
    }
}
