/*
 * Admin view models for a lookbook collection and its items (looks). Both types share the same
 * content, SEO, ordering and publish fields. An item adds a CollectionId linking it to its
 * collection, a Category number, an optional picture with a PictureUrl for display, and a
 * SubmittedDate. Body carries AllowHtml so MVC model binding accepts markup that request
 * validation would otherwise reject.
 */
using System;
using System.Web.Mvc;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Fenmetor.Collection
{
    /// <summary>
    /// A collection of the lookbook
    /// </summary>
    public partial class CollectionModel : BaseAlbelioEntityModel
    {
        public string Name { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        [AllowHtml]
        public string Body { get; set; }

        public string SystemName { get; set; }

        public int DisplayOrder { get; set; }

        public string MetaTitle { get; set; }

        public string MetaDescription { get; set; }

        public string MetaKeywords { get; set; }

        public bool Published { get; set; }

        public int PictureId { get; set; }
    }

    /// <summary>
    /// An item (a look) of a collection
    /// </summary>
    public partial class CollectionItemModel : BaseAlbelioEntityModel
    {
        public int CollectionId { get; set; }

        public int Category { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        [AllowHtml]
        public string Body { get; set; }

        public string SystemName { get; set; }

        public int DisplayOrder { get; set; }

        public string MetaTitle { get; set; }

        public string MetaDescription { get; set; }

        public string MetaKeywords { get; set; }

        public bool Published { get; set; }

        /// <summary>
        /// Nullable, so an item may have no picture, unlike a collection's int PictureId.
        /// </summary>
        public int? PictureId { get; set; }

        public string PictureUrl { get; set; }

        public DateTime SubmittedDate { get; set; }
    }
}
