/*
 * Describes a timeline as a title, a short text and an ordered list of entries, where each entry
 * has a description, a year and a picture URL.
 */
#region Using Namespaces

using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.TimeLine
{
    public partial class TimeLineModel
    {
        public TimeLineModel()
        {
            // Starts with an empty list, so a new timeline can be filled or rendered without a
            // null check.
            TimeLineItems = new List<TimeLineItemModel>();
        }
        public string Title { get; set; }
        public string Short { get; set; }
        public List<TimeLineItemModel> TimeLineItems { get; set; }
    }


    public partial class TimeLineItemModel
    {
        public string Description { get; set; }
        /// <summary>
        /// The year is held as a string, so the value is displayed exactly as given and is not
        /// parsed as a number.
        /// </summary>
        public string Year { get; set; }
        public string UrlPicture { get; set; }
    }
}
