namespace Albelio.Plugin.Widgets.ContentPack;

/// <summary>
/// Represents plugin constants
/// </summary>
public static class ContentPackDefaults
{
    /// <summary>
    /// System name
    /// </summary>
    public const string SystemName = "Widgets.ContentPack";
}
