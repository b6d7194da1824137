namespace Albelio.Plugin.Widgets.MegaMenu.Models.Public;

/// <summary>
/// Represents how a link group is resolved on the storefront.
/// </summary>
public enum MegaMenuLinkGroupKind
{
    /// <summary>
    /// Links configured manually in the plugin.
    /// </summary>
    Custom = 0,

    /// <summary>
    /// Automatically lists manufacturers (title links; logo under the name when active).
    /// </summary>
    Manufacturers = 1,

    /// <summary>
    /// Automatically lists topics.
    /// </summary>
    Topics = 2
}
