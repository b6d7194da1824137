/*
 * Describes one slideshow slide: a title, a short text, an image URL and an integer position for
 * the picture.
 */
#region Using Namespaces

using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.Slideshow
{
    public partial class SlideshowModel : BaseAlbelioEntityModel
    {
        public string Title { get; set; }
        public string Short { get; set; }
        public string UrlImage { get; set; }
        public int PositionPicture { get; set; }
    }
}
