namespace Albelio.Plugin.Widgets.PdfFlipbook;

public static class PdfFlipbookDefaults
{
    /// <summary>
    /// SystemName for the plugin (match folder name and descriptor).
    /// </summary>
    public const string SystemName = "Widgets.PdfFlipbook";
}

public static class PdfFlipbookTrialDefaults
{
    public const string ApiUrl     = "https://license.example/api/calculate-license/trial";
    public const string ApiSecret  = "YOUR_API_SECRET";
    public const string HttpClientName = "PdfFlipbookTrial";
}
