/*
 * Admin view model for a project of the services pages, holding name, title, HTML body, SEO
 * fields, display order, publish flag and one picture id. Body carries AllowHtml so MVC binding
 * accepts markup in it.
 */
using System.Web.Mvc;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Fenmetor.Project
{
    /// <summary>
    /// A project of "our services"
    /// </summary>
    public partial class ProjectViewModel : BaseAlbelioEntityModel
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
}
