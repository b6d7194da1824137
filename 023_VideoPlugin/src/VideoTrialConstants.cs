/*
 * Names the trial licensing endpoint and the HTTP client name used for trial requests.
 */
namespace Albelio.Plugin.Widgets.Video;

internal static class VideoTrialDefaults
{
    public const string ApiUrl = "https://licensing.example/api/calculate-license/trial";
    public const string ApiSecret = "YOUR_API_SECRET";
    public const string HttpClientName = "VideoTrial";
}
