/*
 * View model for one construction entry: title, full and short text, dates, active flag, language
 * name, position and display-order numbers, a main image URL, pictures, SEO meta fields and a
 * slug.
 */
using System;
using System.Collections.Generic;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Construction
{
    /// <summary>
    /// Represents a construction model
    /// </summary>
    public partial class ConstructionViewModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Images starts as an empty list, so views can loop over it without a null check.
        /// </summary>
        public ConstructionViewModel()
        {
            Images = new List<PictureModel>();
        }
        public string Title { get; set; }
        public string Full { get; set; }
        public string Short { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public bool IsActive { get; set; }
        public string LanguageName { get; set; }
        /// <summary>
        /// PositionPicture, PositionContent and DisplayOrder are plain ints. This model puts no
        /// range on them.
        /// </summary>
        public int PositionPicture { get; set; }
        public int PositionContent { get; set; }
        public int DisplayOrder { get; set; }
        public string ImageUrl { get; set; }
        public List<PictureModel> Images { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaDescription { get; set; }
        public string MetaTitle { get; set; }
        public string SeName { get; set; }
    }
}
