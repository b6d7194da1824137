/*
 * Describes one content pack entry: its title, target widget zone, content path, full-screen flag,
 * size and four margins. Both form models keep lists of these in Packs.
 */
namespace Albelio.Plugin.Widgets.ContentPack.Models;

public class ContentPackItem
{
    #region Properties

    public string Title { get; set; }

    public string WidgetZone { get; set; }

    public string ContentPath { get; set; }

    public bool FullScreen { get; set; }

    public int Height { get; set; }

    public int Width { get; set; }

    public int MarginTop { get; set; }

    public int MarginRight { get; set; }

    public int MarginBottom { get; set; }

    public int MarginLeft { get; set; }
    
    #endregion
}
