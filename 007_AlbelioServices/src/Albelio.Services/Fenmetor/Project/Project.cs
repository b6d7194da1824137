/*
 * Entity for a project, holding its page texts, SEO meta fields, display order, optional picture
 * and submission time.
 */
using System;
using Albelio.Core;

namespace Albelio.Services.Fenmetor.Project
{
    /// <summary>
    /// A project of "our services" (a page of looks)
    /// </summary>
    public class Project : BaseEntity
    {
        public string Name { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Body { get; set; }

        public string SystemName { get; set; }

        public string MetaTitle { get; set; }

        public string MetaDescription { get; set; }

        public string MetaKeywords { get; set; }

        public int DisplayOrder { get; set; }

        /// <summary>
        /// Nullable: GetProjects with a non-zero filter matches only true or false, so a project
        /// with null shows up only in the unfiltered list.
        /// </summary>
        public bool? Published { get; set; }

        public int? PictureId { get; set; }

        /// <summary>
        /// ProjectService.Insert sets this to the current local time.
        /// </summary>
        public DateTime SubmittedDate { get; set; }
    }
}
