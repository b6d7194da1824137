/*
 * Describes one video of the plugin: its address and title, the widget zone it is shown in, its
 * size or full-screen mode, playback flags and four margins.
 */
namespace Albelio.Plugin.Widgets.Video.Models
{
    /// <summary>
    /// A video shown in a widget zone
    /// </summary>
    public class VideoItem
    {
        public string VideoUrl { get; set; }
        public string Title { get; set; }
        public string WidgetZone { get; set; }
        public bool FullScreen { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public bool Autoplay { get; set; }
        public bool Muted { get; set; }
        public bool Loop { get; set; }
        public int MarginTop { get; set; }
        public int MarginRight { get; set; }
        public int MarginBottom { get; set; }
        public int MarginLeft { get; set; }
    }
}
