/*
 * Item model for one service list entry, carrying title, full text, SEO meta fields and creation
 * time.
 */
using System;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Service
{
    public partial class ServiceMEPContractorItemModel : BaseAlbelioEntityModel
    {
        public string Title { get; set; }

        public string Full { get; set; }

        public string MetaKeywords { get; set; }

        public string MetaDescription { get; set; }

        public string MetaTitle { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
