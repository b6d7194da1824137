/*
 * Serves the admin configuration page of the Quick View plug-in. The GET action loads
 * QuickViewSettings for the active store scope, asks the license service to validate, and fills
 * the form model from both. The POST action copies the six editable fields onto the settings of
 * that scope, saves them and adds a success notification. It then calls the GET action, so the
 * page is rebuilt from what was saved, with a fresh license check. Both actions first check the
 * manage-widgets permission.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Plugin.Widgets.QuickView.Models;
using Albelio.Plugin.Widgets.QuickView.Services;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Security;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Mvc.Filters;

namespace Albelio.Plugin.Widgets.QuickView.Controllers;

/// <summary>
/// Only admins reach these actions, they live in the Admin area, and posted forms must carry a
/// valid antiforgery token.
/// </summary>
[AuthorizeAdmin]
[Area(AreaNames.ADMIN)]
[AutoValidateAntiforgeryToken]
public class WidgetsQuickViewController : BasePluginController
{
    private readonly ILocalizationService _localizationService;
    private readonly INotificationService _notificationService;
    private readonly IPermissionService _permissionService;
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;
    private readonly IQuickViewLicenseService _licenseService;

    public WidgetsQuickViewController(
        ILocalizationService localizationService,
        INotificationService notificationService,
        IPermissionService permissionService,
        ISettingService settingService,
        IStoreContext storeContext,
        IQuickViewLicenseService licenseService)
    {
        _localizationService = localizationService;
        _notificationService = notificationService;
        _permissionService = permissionService;
        _settingService = settingService;
        _storeContext = storeContext;
        _licenseService = licenseService;
    }

    public async Task<IActionResult> Configure()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<QuickViewSettings>(storeScope);
        // The tuple is deconstructed in order. A null error is shown as an empty string, and a
        // null expiry stays null on the model.
        var (ok, error, expires) = await _licenseService.ValidateAsync();

        var model = new ConfigurationModel
        {
            ActiveStoreScopeConfiguration = storeScope,
            PurchaseCode = settings.PurchaseCode,
            ButtonText = settings.ButtonText,
            ShowShortDescription = settings.ShowShortDescription,
            ShowSku = settings.ShowSku,
            ShowAddToCart = settings.ShowAddToCart,
            ShowFullDetailsLink = settings.ShowFullDetailsLink,
            LicenseIsValid = ok,
            LicenseError = error ?? string.Empty,
            LicenseExpiresUtc = expires
        };

        return View("~/Plugins/Widgets.QuickView/Views/Configure.cshtml", model);
    }

    [HttpPost]
    public async Task<IActionResult> Configure(ConfigurationModel model)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
            return AccessDeniedView();

        // The scope is read again here rather than taken from the posted
        // ActiveStoreScopeConfiguration, and the posted license fields are not read.
        var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<QuickViewSettings>(storeScope);
        settings.PurchaseCode = model.PurchaseCode;
        settings.ButtonText = model.ButtonText;
        settings.ShowShortDescription = model.ShowShortDescription;
        settings.ShowSku = model.ShowSku;
        settings.ShowAddToCart = model.ShowAddToCart;
        settings.ShowFullDetailsLink = model.ShowFullDetailsLink;
        // The whole settings object is saved for this scope, so values not on the form are written
        // back as they were loaded.
        await _settingService.SaveSettingAsync(settings, storeScope);

        _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));

        return await Configure();
    }
}
