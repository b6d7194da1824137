/*
 * Describes one slider of the collection kept as JSON in the settings, with the same slide, size,
 * light-effect and margin fields as the store-level settings plus the widget zone it belongs to.
 * The plugin deserializes a list of these to learn which zones to register.
 */
namespace Albelio.Plugin.Widgets.RadialumeSlider.Models;

/// <summary>
/// A slider of the collection (or of a product), shown in its widget zone
/// </summary>
public class SliderCollectionItem
{
    /// <summary>
    /// Stored as typed; when zones are gathered, blank values are skipped and the rest are trimmed,
    /// so surrounding spaces do not create a separate zone.
    /// </summary>
    public string WidgetZone { get; set; }

    public int Picture1Id { get; set; }
    public string Text1 { get; set; }
    public string SubText1 { get; set; }
    public string Link1 { get; set; }
    public string ButtonText1 { get; set; }
    public string AltText1 { get; set; }
    /// <summary>
    /// Focal point coordinates of slide 1's picture; slides 2 to 4 repeat the same pattern with
    /// their own picture id, texts and point.
    /// </summary>
    public int FocalPointX1 { get; set; }
    public int FocalPointY1 { get; set; }
    public int Picture2Id { get; set; }
    public string Text2 { get; set; }
    public string SubText2 { get; set; }
    public string Link2 { get; set; }
    public string ButtonText2 { get; set; }
    public string AltText2 { get; set; }
    public int FocalPointX2 { get; set; }
    public int FocalPointY2 { get; set; }
    public int Picture3Id { get; set; }
    public string Text3 { get; set; }
    public string SubText3 { get; set; }
    public string Link3 { get; set; }
    public string ButtonText3 { get; set; }
    public string AltText3 { get; set; }
    public int FocalPointX3 { get; set; }
    public int FocalPointY3 { get; set; }
    public int Picture4Id { get; set; }
    public string Text4 { get; set; }
    public string SubText4 { get; set; }
    public string Link4 { get; set; }
    public string ButtonText4 { get; set; }
    public string AltText4 { get; set; }
    public int FocalPointX4 { get; set; }
    public int FocalPointY4 { get; set; }

    public string SliderTitle { get; set; }
    public string SliderSubTitle { get; set; }
    public bool FullScreen { get; set; }
    public int SliderHeight { get; set; }
    public int SliderWidth { get; set; }
    public int SlideDuration { get; set; }

    /// <summary>
    /// Switches the light effect on for the whole slider; each of the four slides then has its own
    /// position and exposure values.
    /// </summary>
    public bool SunbeamEnabled { get; set; }
    public int SunbeamPositionX1 { get; set; }
    public int SunbeamPositionY1 { get; set; }
    public int SunbeamExposure1 { get; set; }
    public int SunbeamPositionX2 { get; set; }
    public int SunbeamPositionY2 { get; set; }
    public int SunbeamExposure2 { get; set; }
    public int SunbeamPositionX3 { get; set; }
    public int SunbeamPositionY3 { get; set; }
    public int SunbeamExposure3 { get; set; }
    public int SunbeamPositionX4 { get; set; }
    public int SunbeamPositionY4 { get; set; }
    public int SunbeamExposure4 { get; set; }

    public int MarginTop { get; set; }
    public int MarginRight { get; set; }
    public int MarginBottom { get; set; }
    public int MarginLeft { get; set; }
}
