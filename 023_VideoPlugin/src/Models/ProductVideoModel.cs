/*
 * Holds one product's id, its video list and the fields of a form for adding another video, each
 * form field labelled through a resource display-name key.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;

namespace Albelio.Plugin.Widgets.Video.Models
{
    public record ProductVideoModel : BaseAlbelioModel
    {
        public int ProductId { get; set; }
        /// <summary>
        /// Starts empty, not null, so a product without videos enumerates as an empty list.
        /// </summary>
        public IList<VideoItem> Videos { get; set; } = new List<VideoItem>();

        [AlbelioResourceDisplayName("Plugins.Widgets.Video.VideoUrl")]
        public string NewVideoUrl { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.Video.ProductVideo.WidgetZone")]
        public string NewWidgetZone { get; set; } = string.Empty;

        /// <summary>
        /// Width has no initializer and so defaults to 0, while height below defaults to 400.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Widgets.Video.Width")]
        public int NewWidth { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.Video.Height")]
        public int NewHeight { get; set; } = 400;

        [AlbelioResourceDisplayName("Plugins.Widgets.Video.Autoplay")]
        public bool NewAutoplay { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.Video.Muted")]
        public bool NewMuted { get; set; }

        [AlbelioResourceDisplayName("Plugins.Widgets.Video.Loop")]
        public bool NewLoop { get; set; }
    }
}
