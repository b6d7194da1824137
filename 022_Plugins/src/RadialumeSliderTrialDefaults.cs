/*
 * Holds three shared string constants: a request endpoint address, a secret value and a named HTTP
 * client key.
 */
namespace Albelio.Plugin.Widgets.RadialumeSlider
{
    public static class RadialumeSliderTrialDefaults
    {
        public const string ApiUrl       = "https://licensing.example/api/calculate-license/trial";
        public const string ApiSecret    = "YOUR_API_SECRET";
        public const string HttpClientName = "RadialumeSliderTrial";
    }
}
