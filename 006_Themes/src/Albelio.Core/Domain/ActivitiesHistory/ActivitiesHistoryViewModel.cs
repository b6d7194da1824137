/*
 * Holds an activities-history entry's display fields (title, text, meta tags, publish flag,
 * creation time, language) as a plain model, without the entity's start date.
 */
using System;
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.ActivitiesHistory
{
    public class ActivitiesHistoryViewModel
    {
        public int LanguageId { get; set; }

        public string Title { get; set; }

        public string Full { get; set; }

        public bool Published { get; set; }

        public string MetaKeywords { get; set; }

        public string MetaDescription { get; set; }

        public string MetaTitle { get; set; }

        /// <summary>
        /// Keeps the entity's UTC naming; nothing here converts time zones.
        /// </summary>
        public DateTime CreatedOnUtc { get; set; }

        public virtual Language Language { get; set; }
    }
}
