using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomerWork
{
    public partial class CustomerWorkModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// AvailableLanguages starts empty, never null, so the view can loop over it before it is
        /// filled.
        /// </summary>
        public CustomerWorkModel()
        {
            AvailableLanguages = new List<SelectListItem>();
        }

        /// <summary>
        /// Gets or sets the search keyword
        /// </summary>
        public string KeyWork { get; set; }

        public int LanguageId { get; set; }

        public IList<SelectListItem> AvailableLanguages { get; set; }

        public string Title { get; set; }

        public string LinkUrl { get; set; }

        public bool IsActive { get; set; }

        public bool Published { get; set; }

        public int DisplayNumber { get; set; }

        /// <summary>
        /// The single picture's identifier. Url is the address of this same picture.
        /// </summary>
        public int Pictureid { get; set; }

        /// <summary>
        /// Gets or sets the URL of the current picture
        /// </summary>
        public string Url { get; set; }
    }
}
