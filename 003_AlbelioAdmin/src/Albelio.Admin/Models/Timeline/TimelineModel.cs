/*
 * Admin model of a timeline that holds both the editable title, summary and published flag and the
 * search inputs: a keyword and a language chosen from AvailableLanguages.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Timeline
{
    public partial class TimelineModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Starts the language list empty, so a view can render it before any options are added.
        /// </summary>
        public TimelineModel()
        {
            AvailableLanguages = new List<SelectListItem>();
        }

        /// <summary>
        /// Gets or sets the search keyword
        /// </summary>
        public string KeyWork { get; set; }

        public int LanguageId { get; set; }

        public string LanguageName { get; set; }

        public IList<SelectListItem> AvailableLanguages { get; set; }

        public string Title { get; set; }

        public string Short { get; set; }

        public bool Published { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }
    }
}
