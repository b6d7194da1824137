/*
 * Runs the admin configuration page that chooses the widget zone the categories site map uses, per
 * store scope. The GET action loads settings for the active scope and builds a model that starts
 * from a default zone. It then applies any saved values and, for a specific store, flags which
 * values are overridden there. The POST action copies the posted zones into the loaded settings,
 * saves or deletes each store value, clears the setting cache and re-renders through the GET
 * action.
 */
using obrovex.Albelio.Core.Controllers;
using obrovex.Albelio.Core.Services;
using obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Extensions;
using obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Models;
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Controllers;
using System.Web.Mvc;

namespace obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Controllers
{
    public class CategoriesSiteMapAdminController : BasePluginAdminController
    {
        private readonly IWorkContext _workContext;

        private readonly ILocalizationService _localizationService;

        private readonly ISettingService _settingService;

        private readonly IStoreService _storeService;

        public CategoriesSiteMapAdminController(
            ILocalizationService localizationService,
            ISettingService settingService, 
            IStoreService storeService,
            IWidgetZonesService widgetZonesService)
            : base(widgetZonesService)
        {
            _workContext = EngineContext.Current.Resolve<IWorkContext>();

            _localizationService = localizationService;

            _settingService = settingService;

            _storeService = storeService;
        }

        [ChildActionOnly]
        [AdminAuthorize]
        public ActionResult Configure()
        {
            var storeId = GetActiveStoreScopeConfiguration(_storeService, _workContext);

            var settings = _settingService.LoadSetting<CategoriesSiteMapSettings>(storeId);

            // The default zone stays in the model only when no settings object is loaded.
            var model = new ConfigurationModel
            {
                ActiveStoreScopeConfiguration = storeId,
                WidgetZone = Constants.DEFAULT_WIDGET_ZONE
            };
            BindWidgetZonesData(model);

            if (settings != null)
            {
                model.WidgetZone = settings.WidgetZone;
                model.CustomWidgetZone = settings.CustomWidgetZone;
            }

            // Override flags are only computed for a specific store (id above zero); at scope 0
            // they keep their default values.
            if (storeId > 0)
            {
                model.CustomWidgetZone_OverrideForStore = _settingService.SettingExists(settings, x => x.CustomWidgetZone, storeId);
                model.WidgetZone_OverrideForStore = _settingService.SettingExists(settings, x => x.WidgetZone, storeId);
            }

            return View("~/Plugins/obrovex.Widgets.CategoriesSiteMap/Views/CategoriesSiteMap/Configure.cshtml", model);
        }

        [HttpPost]
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult Configure(ConfigurationModel model)
        {
            var storeId = GetActiveStoreScopeConfiguration(_storeService, _workContext);

            var settings = _settingService.LoadSetting<CategoriesSiteMapSettings>(storeId);

            settings.WidgetZone = model.WidgetZone;
            settings.CustomWidgetZone = model.CustomWidgetZone;

            // A value is written when the store override is checked or the scope is 0. For
            // example, storeId 3 with the box unchecked deletes store 3's CustomWidgetZone entry,
            // while storeId 0 always saves, whatever the flag says.
            if (model.CustomWidgetZone_OverrideForStore || storeId == 0)
            {
                _settingService.SaveSetting(settings, x => x.CustomWidgetZone, storeId, false);
            }
            else if (storeId > 0)
            {
                _settingService.DeleteSetting(settings, x => x.CustomWidgetZone, storeId);
            }

            // Same save-or-delete rule as above, applied to WidgetZone on its own, so the two
            // zones can differ in override state.
            if (model.WidgetZone_OverrideForStore || storeId == 0)
            {
                _settingService.SaveSetting(settings, x => x.WidgetZone, storeId, false);
            }
            else if (storeId > 0)
            {
                _settingService.DeleteSetting(settings, x => x.WidgetZone, storeId);
            }

            // Runs once after both writes, so the Configure call below loads settings after the
            // cache is cleared.
            _settingService.ClearCache();
            
            SuccessNotification(_localizationService.GetResource("Admin.Plugins.Saved"));

            // Reuses the GET action, so the page shows the stored values and override flags rather
            // than echoing the posted model.
            return Configure();
        }
    }
}
