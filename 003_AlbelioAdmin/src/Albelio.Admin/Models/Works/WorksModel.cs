/*
 * Admin form model for a work: title, client, HTML body, SEO fields, dates and display order. The
 * constructor starts the language list and picture list empty so views can enumerate them at once.
 * Uploaded Files, the comma-separated ImageDeletes ids and the current ImagesUrl pictures carry
 * the image changes of one edit. SeName is filled by the ToModel mapping from the entity's
 * language.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Works
{
    public partial class WorksModel : BaseAlbelioEntityModel
    {
        public WorksModel()
        {
            AvailableLanguages = new List<SelectListItem>();
            ImagesUrl = new List<PictureModel>();
        }

        public int LanguageId { get; set; }

        public IList<SelectListItem> AvailableLanguages { get; set; }

        public string Title { get; set; }

        public string Client { get; set; }

        [AllowHtml]
        public string Full { get; set; }

        public bool IsActive { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        public int DisplayOrder { get; set; }

        public string MetaKeywords { get; set; }

        public string MetaDescription { get; set; }

        public string MetaTitle { get; set; }

        public string SeName { get; set; }

        /// <summary>
        /// Gets or sets the uploaded pictures
        /// </summary>
        public HttpPostedFileBase[] Files { get; set; }

        /// <summary>
        /// Gets or sets the identifiers of the pictures to delete, separated by commas
        /// </summary>
        public string ImageDeletes { get; set; }

        public IList<PictureModel> ImagesUrl { get; set; }
    }
}
