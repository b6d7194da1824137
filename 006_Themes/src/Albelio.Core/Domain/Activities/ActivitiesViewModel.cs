using System;

namespace Albelio.Core.Domain.Activities
{
    public class ActivitiesViewModel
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
        /// Gets or sets the short description
        /// </summary>
        public string Short { get; set; }

        /// <summary>
        /// Gets or sets the full description
        /// </summary>
        public string Full { get; set; }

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
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// Gets or sets meta keywords
        /// </summary>
        public string MetaKeywords { get; set; }

        /// <summary>
        /// Gets or sets meta description
        /// </summary>
        public string MetaDescription { get; set; }

        /// <summary>
        /// Gets or sets meta title
        /// </summary>
        public string MetaTitle { get; set; }

        /// <summary>
        /// Gets loaguage name
        /// </summary>
        public string LanguageName { get; set; }

        /// <summary>
        /// Gets or sets url of Image
        /// </summary>
        public string UrlImage { get; set; }
    }
}
