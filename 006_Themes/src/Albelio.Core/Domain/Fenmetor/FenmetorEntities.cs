using System;
using System.Collections.Generic;

namespace Albelio.Core.Domain.Fenmetor
{
    public class PaymentDistributionReportLine
    {
        public string PaymentMethod { get; set; }

        public int CountOrders { get; set; }

        public decimal SumOrders { get; set; }
    }

    [Serializable]
    public class SizeDistributionReportLine
    {
        public string Size { get; set; }

        public decimal TotalAmount { get; set; }

        public int TotalQuantity { get; set; }
    }

    /// <summary>
    /// Represents a homepage
    /// </summary>
    public class Homepage : BaseEntity
    {
        private ICollection<HomepageItem> _homepageItems;


        /// <summary>
        /// Gets or sets the category identifier
        /// </summary>
        public int Category { get; set; }
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether entity is published
        /// </summary>
        public bool Published { get; set; }

        /// <summary>
        /// Gets or sets the display order
        /// </summary>
        public int DisplayOrder { get; set; }


        /// <summary>
        /// Gets or sets homepage items
        /// </summary>
        public virtual ICollection<HomepageItem> HomepageItems 
        {
            // The getter never returns null: the first read creates an empty list, so callers can
            // add items without assigning a collection first.
            get { return _homepageItems ?? (_homepageItems = new List<HomepageItem>()); }
            // Only derived types can replace the collection; a null assigned here becomes a new
            // empty list on the next read.
            protected set { _homepageItems = value; }
        }
    }

    public class HomepageItem : BaseEntity
    {
        /// <summary>
        /// Holds the key of the same homepage that the Homepage navigation property refers to.
        /// </summary>
        public int HomepageId { get; set; }
        public int Viewport { get; set; }
        public int PictureId { get; set; }
        public string Title { get; set; }
        public string NavigateTo { get; set; }
        public int DisplayOrder { get; set; }

        public virtual Homepage Homepage { get; set; }
    }

    public class SiCepatOrigin
    {
        /// <summary>
        /// Snake-case property names are kept as they are, so renaming them changes what any
        /// name-based mapping of these fields sees.
        /// </summary>
        public string origin_name { get; set; }
        public string origin_code { get; set; }
    }

    public class SiCepatDestination
    {
        public string destination_code { get; set; }
        public string subdistrict { get; set; }
        public string city { get; set; }
        public string province { get; set; }
    }
}
