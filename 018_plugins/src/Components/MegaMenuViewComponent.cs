/*
 * Renders the mega menu widget: it checks the license, then builds the model through the factory,
 * and returns empty content instead of the view when unlicensed or when the menu has no root
 * items.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Plugin.Widgets.MegaMenu.Services;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Widgets.MegaMenu.Components;

/// <summary>
/// MegaMenu view component
/// </summary>
public class MegaMenuViewComponent : AlbelioViewComponent
{
    #region Fields

    private readonly IMegaMenuModelFactory _modelFactory;
    private readonly IMegaMenuLicenseService _licenseService;

    #endregion

    #region Ctor

    public MegaMenuViewComponent(
        IMegaMenuModelFactory modelFactory,
        IMegaMenuLicenseService licenseService)
    {
        _modelFactory = modelFactory;
        _licenseService = licenseService;
    }

    #endregion

    #region Methods

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        // The license check comes first, so an unlicensed store skips model preparation entirely.
        if (!await _licenseService.IsLicensedAsync())
            return Content(string.Empty);

        var model = await _modelFactory.PrepareMegaMenuModelAsync();
        // A menu with no root items renders nothing rather than an empty view.
        if (model.RootItems.Count == 0)
            return Content(string.Empty);

        return View("~/Plugins/Widgets.MegaMenu/Views/Public/MegaMenu.cshtml", model);
    }

    #endregion
}
