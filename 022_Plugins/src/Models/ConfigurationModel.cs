/*
 * Holds the slider plug-in's configuration form: four fixed slides, slider-wide display values,
 * four sunbeams with one on/off switch, the purchase code and widget zones, plus license status
 * and a collection of sliders. Nearly every value is paired with a bool whose name adds
 * _OverrideForStore. The selected widget zones share one such flag, while the license fields, the
 * store URL and the slider collection have none. Every member is a settable property of a record
 * deriving from BaseAlbelioModel.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Web.Framework.Models;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Models;

public record ConfigurationModel : BaseAlbelioModel
{
    /// <summary>
    /// The id of the store scope that the form's values belong to.
    /// </summary>
    public int ActiveStoreScopeConfiguration { get; set; }

    /// <summary>
    /// Slide 1 has eight values: a picture id, heading text and sub-text, a link with its button
    /// text, the picture's alt text, and a focal point as X and Y integers. Slides 2 to 4 repeat
    /// these eight values with their number as suffix. A fifth slide would therefore need sixteen
    /// new properties: eight values and eight flags.
    /// </summary>
    public int Picture1Id { get; set; }
    public bool Picture1Id_OverrideForStore { get; set; }
    public string Text1 { get; set; }
    public bool Text1_OverrideForStore { get; set; }
    public string SubText1 { get; set; }
    public bool SubText1_OverrideForStore { get; set; }
    public string Link1 { get; set; }
    public bool Link1_OverrideForStore { get; set; }
    public string ButtonText1 { get; set; }
    public bool ButtonText1_OverrideForStore { get; set; }
    public string AltText1 { get; set; }
    public bool AltText1_OverrideForStore { get; set; }
    /// <summary>
    /// The focal point is two ints rather than one pair type, so each axis carries its own flag.
    /// </summary>
    public int FocalPointX1 { get; set; }
    public bool FocalPointX1_OverrideForStore { get; set; }
    public int FocalPointY1 { get; set; }
    public bool FocalPointY1_OverrideForStore { get; set; }
    /// <summary>
    /// Slide 2, with the same eight values and flags as slide 1.
    /// </summary>
    public int Picture2Id { get; set; }
    public bool Picture2Id_OverrideForStore { get; set; }
    public string Text2 { get; set; }
    public bool Text2_OverrideForStore { get; set; }
    public string SubText2 { get; set; }
    public bool SubText2_OverrideForStore { get; set; }
    public string Link2 { get; set; }
    public bool Link2_OverrideForStore { get; set; }
    public string ButtonText2 { get; set; }
    public bool ButtonText2_OverrideForStore { get; set; }
    public string AltText2 { get; set; }
    public bool AltText2_OverrideForStore { get; set; }
    public int FocalPointX2 { get; set; }
    public bool FocalPointX2_OverrideForStore { get; set; }
    public int FocalPointY2 { get; set; }
    public bool FocalPointY2_OverrideForStore { get; set; }
    /// <summary>
    /// Slide 3, with the same shape as slide 1.
    /// </summary>
    public int Picture3Id { get; set; }
    public bool Picture3Id_OverrideForStore { get; set; }
    public string Text3 { get; set; }
    public bool Text3_OverrideForStore { get; set; }
    public string SubText3 { get; set; }
    public bool SubText3_OverrideForStore { get; set; }
    public string Link3 { get; set; }
    public bool Link3_OverrideForStore { get; set; }
    public string ButtonText3 { get; set; }
    public bool ButtonText3_OverrideForStore { get; set; }
    public string AltText3 { get; set; }
    public bool AltText3_OverrideForStore { get; set; }
    public int FocalPointX3 { get; set; }
    public bool FocalPointX3_OverrideForStore { get; set; }
    public int FocalPointY3 { get; set; }
    public bool FocalPointY3_OverrideForStore { get; set; }
    /// <summary>
    /// Slide 4, the last of the fixed slides.
    /// </summary>
    public int Picture4Id { get; set; }
    public bool Picture4Id_OverrideForStore { get; set; }
    public string Text4 { get; set; }
    public bool Text4_OverrideForStore { get; set; }
    public string SubText4 { get; set; }
    public bool SubText4_OverrideForStore { get; set; }
    public string Link4 { get; set; }
    public bool Link4_OverrideForStore { get; set; }
    public string ButtonText4 { get; set; }
    public bool ButtonText4_OverrideForStore { get; set; }
    public string AltText4 { get; set; }
    public bool AltText4_OverrideForStore { get; set; }
    public int FocalPointX4 { get; set; }
    public bool FocalPointX4_OverrideForStore { get; set; }
    public int FocalPointY4 { get; set; }
    public bool FocalPointY4_OverrideForStore { get; set; }

    /// <summary>
    /// Slider-wide values: title and subtitle, a full-screen switch, height and width as ints, and
    /// the slide duration, also an int. None of them is indexed by slide.
    /// </summary>
    public string SliderTitle { get; set; }
    public bool SliderTitle_OverrideForStore { get; set; }
    public string SliderSubTitle { get; set; }
    public bool SliderSubTitle_OverrideForStore { get; set; }
    public bool FullScreen { get; set; }
    public bool FullScreen_OverrideForStore { get; set; }
    public int SliderHeight { get; set; }
    public bool SliderHeight_OverrideForStore { get; set; }
    public int SliderWidth { get; set; }
    public bool SliderWidth_OverrideForStore { get; set; }
    public int SlideDuration { get; set; }
    public bool SlideDuration_OverrideForStore { get; set; }

    /// <summary>
    /// One switch for all sunbeams. The twelve values below it are X, Y and exposure for sunbeams 1
    /// to 4, each with its own flag.
    /// </summary>
    public bool SunbeamEnabled { get; set; }
    public bool SunbeamEnabled_OverrideForStore { get; set; }
    public int SunbeamPositionX1 { get; set; }
    public bool SunbeamPositionX1_OverrideForStore { get; set; }
    public int SunbeamPositionY1 { get; set; }
    public bool SunbeamPositionY1_OverrideForStore { get; set; }
    public int SunbeamExposure1 { get; set; }
    public bool SunbeamExposure1_OverrideForStore { get; set; }
    public int SunbeamPositionX2 { get; set; }
    public bool SunbeamPositionX2_OverrideForStore { get; set; }
    public int SunbeamPositionY2 { get; set; }
    public bool SunbeamPositionY2_OverrideForStore { get; set; }
    public int SunbeamExposure2 { get; set; }
    public bool SunbeamExposure2_OverrideForStore { get; set; }
    public int SunbeamPositionX3 { get; set; }
    public bool SunbeamPositionX3_OverrideForStore { get; set; }
    public int SunbeamPositionY3 { get; set; }
    public bool SunbeamPositionY3_OverrideForStore { get; set; }
    public int SunbeamExposure3 { get; set; }
    public bool SunbeamExposure3_OverrideForStore { get; set; }
    public int SunbeamPositionX4 { get; set; }
    public bool SunbeamPositionX4_OverrideForStore { get; set; }
    public int SunbeamPositionY4 { get; set; }
    public bool SunbeamPositionY4_OverrideForStore { get; set; }
    public int SunbeamExposure4 { get; set; }
    public bool SunbeamExposure4_OverrideForStore { get; set; }

    /// <summary>
    /// The purchase code, with its own flag like the display values above.
    /// </summary>
    public string PurchaseCode { get; set; }
    public bool PurchaseCode_OverrideForStore { get; set; }

    /// <summary>
    /// The chosen zones, held as their string names. The list starts empty, so a new model never
    /// holds null here.
    /// </summary>
    public IList<string> SelectedWidgetZones { get; set; } = new List<string>();
    /// <summary>
    /// A single flag covers the whole zone selection rather than each zone.
    /// </summary>
    public bool WidgetZones_OverrideForStore { get; set; }
    /// <summary>
    /// The zone options offered to the form as select list items, kept apart from the chosen names.
    /// This list also starts empty.
    /// </summary>
    public IList<SelectListItem> AvailableWidgetZones { get; set; } = new List<SelectListItem>();

    /// <summary>
    /// License status: a validity switch, an error text and a nullable expiry, none with an
    /// override flag.
    /// </summary>
    public bool LicenseIsValid { get; set; }
    public string LicenseError { get; set; }
    public DateTime? LicenseExpiresUtc { get; set; }
    public string CurrentStoreUrl { get; set; }

    /// <summary>
    /// The collection of sliders as SliderCollectionItem values. The list starts empty, like the
    /// zone lists.
    /// </summary>
    public IList<SliderCollectionItem> Sliders { get; set; } = new List<SliderCollectionItem>();
}
