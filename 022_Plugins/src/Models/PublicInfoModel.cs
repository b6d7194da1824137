/*
 * Carries what a public slider view needs: four numbered slides with picture, texts, link, button
 * caption and alt text, plus slider-wide title, size, duration, margins, the license flag, the
 * page element id and the data URL.
 */
using Albelio.Web.Framework.Models;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Models;

public record PublicInfoModel : BaseAlbelioModel
{
    /// <summary>
    /// Unlike the settings and collection items, which store a picture id and a focal point per
    /// slide, this model holds a ready picture URL and no focal point.
    /// </summary>
    public string Picture1Url { get; set; }
    public string Text1 { get; set; }
    public string SubText1 { get; set; }
    public string Link1 { get; set; }
    public string ButtonText1 { get; set; }
    public string AltText1 { get; set; }
    public string Picture2Url { get; set; }
    public string Text2 { get; set; }
    public string SubText2 { get; set; }
    public string Link2 { get; set; }
    public string ButtonText2 { get; set; }
    public string AltText2 { get; set; }
    public string Picture3Url { get; set; }
    public string Text3 { get; set; }
    public string SubText3 { get; set; }
    public string Link3 { get; set; }
    public string ButtonText3 { get; set; }
    public string AltText3 { get; set; }
    public string Picture4Url { get; set; }
    public string Text4 { get; set; }
    public string SubText4 { get; set; }
    public string Link4 { get; set; }
    public string ButtonText4 { get; set; }
    public string AltText4 { get; set; }

    public string SliderTitle { get; set; }
    public string SliderSubTitle { get; set; }
    public bool FullScreen { get; set; }
    public int SliderHeight { get; set; }
    public int SliderWidth { get; set; }
    public int SlideDuration { get; set; }

    /// <summary>
    /// Carries only whether a license is in force, not the reason for a refusal or the expiry date.
    /// </summary>
    public bool IsLicensed { get; set; }

    /// <summary>
    /// Id of the slider element on the page
    /// </summary>
    public string InstanceId { get; set; }

    /// <summary>
    /// URL of the slider's data (SliderData)
    /// </summary>
    public string SliderDataUrl { get; set; }

    public int MarginTop { get; set; }
    public int MarginRight { get; set; }
    public int MarginBottom { get; set; }
    public int MarginLeft { get; set; }
}
