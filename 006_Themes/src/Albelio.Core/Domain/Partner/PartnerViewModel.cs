using Albelio.Core.Domain.Localization;
using System;

namespace Albelio.Core.Domain.Partner
{
    /// <summary>
    /// Display form of Partner with Id plus UrlImage and LanguageName, which the entity does not
    /// hold. Whoever builds the model must fill those two, otherwise they stay null.
    /// </summary>
    public class PartnerViewModel
    {
        /// <summary>
        /// Gets or sets id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets languageId
        /// </summary>
        public int LanguageId { get; set; }

        /// <summary>
        /// Gets or sets title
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
        /// Gets or sets url of Image
        /// </summary>
        public string UrlImage { get; set; }

        /// <summary>
        /// Gets or sets the date and time of instance creation
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets loaguage name
        /// </summary>
        public string LanguageName { get; set; }

        /// <summary>
        /// Gets or sets number
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Gets or sets url
        /// </summary>
        public string LinkUrl { get; set; }

        /// <summary>
        /// Gets the language
        /// </summary>
        public virtual Language Language { get; set; }
    }
}
