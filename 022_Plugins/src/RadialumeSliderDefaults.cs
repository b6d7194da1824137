namespace Albelio.Plugin.Widgets.RadialumeSlider
{
    /// <summary>
    /// Represents plugin constants
    /// </summary>
    public static class RadialumeSliderDefaults
    {
        /// <summary>
        /// Gets the plugin system name
        /// </summary>
        public const string SystemName = "Widgets.RadialumeSlider";
    }
}
