using System;

namespace Albelio.Core.Domain.Timeline
{
    public partial class TimelineItem : BaseEntity
    {
        /// <summary>
        /// Gets or sets the timeline history identifier
        /// </summary>
        public int TimelineHistoryId { get; set; }

        /// <summary>
        /// Gets or sets pictureId
        /// </summary>
        public int PictureId { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the year
        /// </summary>
        public string Year { get; set; }

        /// <summary>
        /// Gets or sets the display order
        /// </summary>
        public int OrderBy { get; set; }

        /// <summary>
        /// Gets or sets the active
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the date and time of instance creation
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets or sets the date and time of instance update
        /// </summary>
        public DateTime UpdateDate { get; set; }
    }
}
