/*
 * View model for one activity entry: title, short and full text, active flag, dates, SEO meta
 * fields, language name, slug, a main image URL and a list of pictures.
 */
#region Using Namespaces

using System;
using System.Collections.Generic;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.Activities
{
    public partial class ActivitiesModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Images starts as an empty list, so a view can loop over it without a null check when no
        /// pictures were added.
        /// </summary>
        public ActivitiesModel()
        {
            Images = new List<PictureModel>();
        }

        public string Title { get; set; }
        public string Short { get; set; }
        public string Full { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// UpdateDate is nullable while CreateDate is not, so an entry that was never updated has
        /// no update date.
        /// </summary>
        public DateTime? UpdateDate { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaDescription { get; set; }
        public string MetaTitle { get; set; }
        public string LanguageName { get; set; }
        public string SeName { get; set; }
        public string ImageUrl { get; set; }
        public List<PictureModel> Images { get; set; }
    }
}
