using Albelio.Core.Domain.Localization;
using System;
using System.Collections.Generic;

namespace Albelio.Core.Domain.Construction
{
    /// <summary>
    /// Display form of Constructions with Id plus LanguageName, LisImage and UrlImage, which the
    /// entity does not hold. Whoever builds the model must fill those three; left unset they stay
    /// null, including the LisImage list.
    /// </summary>
    public class ConstructionsViewModel
    {
        /// <summary>
        /// Gets or sets id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the language identifier
        /// </summary>
        public int LanguageId { get; set; }

        /// <summary>
        /// Gets or sets the title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the full description
        /// </summary>
        public string Full { get; set; }

        /// <summary>
        /// Gets or sets the short description
        /// </summary>
        public string Short { get; set; }


        /// <summary>
        /// Gets or sets the date and time of instance creation
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets or sets the date and time of instance update
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// Gets or sets the active
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the language name
        /// </summary>
        public string LanguageName { get; set; }

        /// <summary>
        /// Gets or sets Urls of images
        /// </summary>
        public List<string> LisImage { get; set; }

        /// <summary>
        /// Gets or sets url of Image
        /// </summary>
        public string UrlImage { get; set; }

        /// <summary>
        /// Gets the language
        /// </summary>
        public virtual Language Language { get; set; }

        /// <summary>
        /// Gets or sets display order
        /// </summary>
        public int DisplayOrder { get; set; }

        /// <summary>
        /// Gets or sets position of picture
        /// </summary>
        public int PositionPicture { get; set; }

        /// <summary>
        /// Gets or sets position of content
        /// </summary>
        public int PositionContent { get; set; }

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
        /// Private, so binding and serialization of public properties never see it. Views get
        /// pictures only as URL strings through LisImage and UrlImage.
        /// </summary>
        private ICollection<ConstructionsPicturesMapping> ConstructionsPicturesMapping { get; set; }
    }
}
