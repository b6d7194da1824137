/*
 * Carries one project under construction for display: its texts, dates, language, layout
 * positions, display order, images, paging values, meta fields and SE name.
 */
#region Using Namespaces

using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.ProjectsUnderConstructions
{
    /// <summary>
    /// Represents a ProjectsUnderConstructions model
    /// </summary>
    public partial class ProjectsUnderConstructionViewModel : BaseAlbelioEntityModel
    {
        public ProjectsUnderConstructionViewModel()
        {
            // Images starts empty, so views can loop over it even when no pictures were attached.
            Images = new List<PictureModel>();
        }
        public int LanguageId { get; set; }
        public string Title { get; set; }
        public string Full { get; set; }
        public string Short { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Nullable, so the update date can be absent, while CreateDate always holds a value.
        /// </summary>
        public DateTime? UpdateDate { get; set; }
        public bool IsActive { get; set; }
        public virtual Language Language { get; set; }
        /// <summary>
        /// Integer layout positions for the picture and the content; their meaning is set by the
        /// code that renders them.
        /// </summary>
        public int PositionPicture { get; set; }
        public int PositionContent { get; set; }
        public int DisplayOrder { get; set; }
        public string ImageUrl { get; set; }
        public List<PictureModel> Images { get; set; }
        /// <summary>
        /// Paging values kept on each item: the page index, the page size and the total count of
        /// items.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalCount { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaDescription { get; set; }
        public string MetaTitle { get; set; }
        public string SeName { get; set; }
    }
}
