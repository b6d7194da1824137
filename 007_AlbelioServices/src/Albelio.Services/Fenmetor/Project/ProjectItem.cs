/*
 * Entity for an item of a project, linked by ProjectId, with texts, SEO fields, an optional
 * category, a picture and a submission time.
 */
using System;
using Albelio.Core;

namespace Albelio.Services.Fenmetor.Project
{
    /// <summary>
    /// An item of a project (category 1: a look)
    /// </summary>
    public class ProjectItem : BaseEntity
    {
        public int ProjectId { get; set; }

        /// <summary>
        /// ProjectService.UpdateItem treats null here, in Published or in any string field as "keep
        /// the stored value".
        /// </summary>
        public int? Category { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Body { get; set; }

        public string SystemName { get; set; }

        public string MetaTitle { get; set; }

        public string MetaDescription { get; set; }

        public string MetaKeywords { get; set; }

        public int DisplayOrder { get; set; }

        public bool? Published { get; set; }

        /// <summary>
        /// Not nullable, so UpdateItem always overwrites it.
        /// </summary>
        public int PictureId { get; set; }

        public DateTime SubmittedDate { get; set; }
    }
}
