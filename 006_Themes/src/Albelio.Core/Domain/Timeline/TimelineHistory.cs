using System;
using System.Collections.Generic;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Seo;

namespace Albelio.Core.Domain.Timeline
{
    public partial class TimelineHistory : BaseEntity, ISlugSupported
    {
        /// <summary>
        /// Backing field for TimelineItems, named differently from the property. It stays null
        /// until the getter first reads it.
        /// </summary>
        private ICollection<TimelineItem> _timelineItemsMapping;

        /// <summary>
        /// Gets or sets the title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the short description
        /// </summary>
        public string Short { get; set; }

        /// <summary>
        /// Gets or sets the language identifier
        /// </summary>
        public int LanguageId { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the entity is published
        /// </summary>
        public bool Published { get; set; }


        /// <summary>
        /// Gets or sets the date and time of instance creation
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets or sets the date and time of instance update
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// Gets the language
        /// </summary>
        public virtual Language Language { get; set; }

        /// <summary>
        /// Gets or sets the collection of TimelineItem
        /// </summary>
        public virtual ICollection<TimelineItem> TimelineItems
        {
            // Creates an empty list on first read and caches it, so callers never get null and
            // later reads return that same list.
            get { return _timelineItemsMapping ?? (_timelineItemsMapping = new List<TimelineItem>()); }
            // Assigning null just makes the next read create a new empty list.
            protected set { _timelineItemsMapping = value; }
        }
    }
}
