namespace Albelio.Plugin.Widgets.Video;

/// <summary>
/// Globale Konstanten für das Video-Plugin
/// </summary>
public static class VideoDefaults
{
    /// <summary>
    /// System-Name des Plugins (wichtig für albelioCommerce)
    /// </summary>
    public const string SystemName = "Widgets.Video";
}
