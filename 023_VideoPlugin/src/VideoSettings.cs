using Albelio.Core.Configuration;

namespace Albelio.Plugin.Widgets.Video;

/// <summary>
/// Property names form the setting keys. Renaming VideosJson changes the "videosettings.videosjson"
/// name that VideoPlugin looks up.
/// </summary>
public class VideoSettings : ISettings
{
    /// <summary>
    /// License code (signed blob)
    /// </summary>
    public string PurchaseCode { get; set; }

    /// <summary>
    /// Whether a trial license has already been issued
    /// </summary>
    public bool TrialIssued { get; set; }

    /// <summary>
    /// Maximum video file upload size in megabytes
    /// </summary>
    public int MaxUploadSizeMB { get; set; }

    /// <summary>
    /// The CMS videos (a JSON list of VideoItem)
    /// </summary>
    public string VideosJson { get; set; }
}
