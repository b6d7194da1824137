/*
 * Admin model of one timeline entry, linked to its timeline through TimelineHistoryId, with a
 * picture id, the picture's URL, text, a year kept as text and a sort position.
 */
using System;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Timeline
{
    public partial class TimeLineItemModel : BaseAlbelioEntityModel
    {
        public int TimelineHistoryId { get; set; }

        public int PictureId { get; set; }

        /// <summary>
        /// Gets or sets the URL of the current picture
        /// </summary>
        public string UrlPicture { get; set; }

        public string Description { get; set; }

        public string Year { get; set; }

        public int OrderBy { get; set; }

        public bool IsActive { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }
    }
}
