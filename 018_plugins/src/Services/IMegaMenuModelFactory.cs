using Albelio.Plugin.Widgets.MegaMenu.Models.Public;

namespace Albelio.Plugin.Widgets.MegaMenu.Services;

/// <summary>
/// Represents the MegaMenu model factory
/// </summary>
public interface IMegaMenuModelFactory
{
    /// <summary>
    /// Prepare the public MegaMenu model
    /// </summary>
    Task<MegaMenuModel> PrepareMegaMenuModelAsync();
}
