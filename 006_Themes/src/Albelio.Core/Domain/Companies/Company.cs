/*
 * Stores a company as an entity: its name, details, an optional picture id, two mobile payment
 * text settings, a deleted flag and a creation time.
 */
using System;

namespace Albelio.Core.Domain.Companies
{
    /// <summary>
    /// Represents a company
    /// </summary>
    public partial class Company : BaseEntity
    {
        public string Name { get; set; }

        public string Details { get; set; }

        /// <summary>
        /// Null when the company has no picture.
        /// </summary>
        public int? PictureId { get; set; }

        public string MobilePaySignature { get; set; }

        public string MobilePayFolderName { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedOnUTC { get; set; }
    }
}
