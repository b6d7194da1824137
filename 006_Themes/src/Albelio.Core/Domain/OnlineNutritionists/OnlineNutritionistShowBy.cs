using System;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a "show by" option of the specialists list
    /// </summary>
    public partial class OnlineNutritionistShowBy : BaseEntity
    {
        public string PublicName { get; set; }

        public string SystemName { get; set; }

        public int DisplayOrder { get; set; }

        public bool Enabled { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
