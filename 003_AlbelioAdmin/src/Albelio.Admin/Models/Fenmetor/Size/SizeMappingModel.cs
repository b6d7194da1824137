using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Fenmetor.Size
{
    /// <summary>
    /// A size of the size chart, selected if it is mapped to the category
    /// </summary>
    public partial class SizeMappingModel : BaseAlbelioEntityModel
    {
        public int Type { get; set; }

        public string Size1 { get; set; }

        public string Bust { get; set; }

        public string Waist { get; set; }

        public string Hip { get; set; }

        /// <summary>
        /// Shows whether this size is mapped to the category being edited.
        /// </summary>
        public bool Selected { get; set; }
    }
}
