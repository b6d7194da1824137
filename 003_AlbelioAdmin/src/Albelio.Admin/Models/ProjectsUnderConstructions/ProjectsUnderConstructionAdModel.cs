/*
 * Admin form model for a project under construction. The constructor creates the three dropdown
 * lists and the picture list empty, so views can enumerate them before a controller fills them.
 * Uploaded Files, the comma-separated ImageDeletes ids and the current ImagesUrl pictures carry
 * image changes with the form. PositionPictureId and PositionContentId take their values from the
 * ListPositionPicture and ListPositionContent options.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.ProjectsUnderConstructions
{
    public partial class ProjectsUnderConstructionAdModel : BaseAlbelioEntityModel
    {
        public ProjectsUnderConstructionAdModel()
        {
            AvailableLanguages = new List<SelectListItem>();
            ListPositionPicture = new List<SelectListItem>();
            ListPositionContent = new List<SelectListItem>();
            ImagesUrl = new List<PictureModel>();
        }

        /// <summary>
        /// Gets or sets the search keyword
        /// </summary>
        public string KeyWork { get; set; }

        public int LanguageId { get; set; }

        public IList<SelectListItem> AvailableLanguages { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Short and Full both accept HTML, unlike the Short of ActivitiesModel, which has no
        /// AllowHtml.
        /// </summary>
        [AllowHtml]
        public string Short { get; set; }

        [AllowHtml]
        public string Full { get; set; }

        public bool IsActive { get; set; }

        public int DisplayOrder { get; set; }

        public string MetaKeywords { get; set; }

        public string MetaDescription { get; set; }

        public string MetaTitle { get; set; }

        public string SeName { get; set; }

        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Nullable, unlike CreateDate, so it may hold no date at all.
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        public int PositionPictureId { get; set; }

        public IList<SelectListItem> ListPositionPicture { get; set; }

        public int PositionContentId { get; set; }

        public IList<SelectListItem> ListPositionContent { get; set; }

        /// <summary>
        /// Gets or sets the uploaded pictures
        /// </summary>
        public HttpPostedFileBase[] Files { get; set; }

        /// <summary>
        /// Gets or sets the identifiers of the pictures to delete, comma separated
        /// </summary>
        public string ImageDeletes { get; set; }

        /// <summary>
        /// Gets or sets the current pictures
        /// </summary>
        public IList<PictureModel> ImagesUrl { get; set; }
    }
}
