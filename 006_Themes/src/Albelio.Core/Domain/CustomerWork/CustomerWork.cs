using Albelio.Core.Domain.Localization;
using System;

namespace Albelio.Core.Domain.CustomerWork
{
    public partial class CustomerWork : BaseEntity
    {
        /// <summary>
        /// Gets or sets the language identifier
        /// </summary>
        public int LanguageId { get; set; }

        /// <summary>
        /// Gets or sets the title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the active
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets pictureId
        /// </summary>
        public int PictureId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the entity is published
        /// </summary>
        public bool Published { get; set; }

        /// <summary>
        /// Gets or sets the date and time of instance creation
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets or sets number
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Gets the language
        /// </summary>
        public virtual Language Language { get; set; }

        /// <summary>
        /// Gets or sets url
        /// </summary>
        public string LinkUrl { get; set; }
    }
}
