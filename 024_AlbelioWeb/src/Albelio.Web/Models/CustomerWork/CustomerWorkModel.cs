/*
 * Describes one customer work entry as a title, an image URL and a link URL, added to the base
 * entity model.
 */
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.CustomerWork
{
    public partial class CustomerWorkModel : BaseAlbelioEntityModel
    {
        public string Title { get; set; }
        public string UrlImage { get; set; }
        public string LinkUrl { get; set; }
    }
}
