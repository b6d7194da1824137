/*
 * Describes one partner as a title, an image URL and a link URL, adding these three strings to the
 * base entity model.
 */
#region Using Namespaces

using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.Partner
{
    public partial class PartnerModel : BaseAlbelioEntityModel
    {
        public string Title { get; set; }
        public string UrlImage { get; set; }
        public string LinkUrl { get; set; }
    }
}
