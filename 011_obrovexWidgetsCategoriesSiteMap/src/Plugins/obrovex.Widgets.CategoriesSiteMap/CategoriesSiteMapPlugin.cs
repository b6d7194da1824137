/*
 * Registers a widget plugin that tells the host which admin action configures it, which public
 * action renders it and which single widget zone it appears in. The zone comes from the settings
 * for the current store scope: a non-empty custom zone wins over the stored zone, which in turn
 * replaces the default constant. Install deletes any saved settings, saves fresh defaults and adds
 * three locale strings. Uninstall deletes the settings and those same three string keys, so the
 * key lists in the add and delete helpers must stay in step.
 */
using obrovex.Albelio.Core;
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Stores;
using System.Collections.Generic;
using System.Web.Routing;

namespace obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap
{
    public class CategoriesSiteMapPlugin : ExtendedBasePlugin, IWidgetPlugin
    {
        private readonly IWorkContext _workContext;

        private readonly ISettingService _settingService;

        private readonly IStoreService _storeService;

        public CategoriesSiteMapPlugin(ISettingService settingService, IStoreService storeService)
        {
            _workContext = EngineContext.Current.Resolve<IWorkContext>();

            _settingService = settingService;

            _storeService = storeService;
        }

        public void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            actionName = "Configure";
            controllerName = "CategoriesSiteMapAdmin";
            // The Namespaces entry limits controller lookup to this plugin's controllers, and the
            // null area keeps the route outside any MVC area, so a same-named controller elsewhere
            // is not matched.
            routeValues = new RouteValueDictionary() { { "Namespaces", "obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Controllers" }, { "area", null } };
        }

        public void GetDisplayWidgetRoute(string widgetZone, out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            actionName = "PublicInfo";
            controllerName = "CategoriesSiteMapPublic";
            // Uses the same routing as the configure route, and passes the zone name through as a
            // route value that binds to the public action's widgetZone parameter.
            routeValues = new RouteValueDictionary() { { "Namespaces", "obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Controllers" }, { "area", null }, { "widgetZone", widgetZone } };
        }

        public IList<string> GetWidgetZones()
        {
            // The base-class helper picks the active store scope from the store service and work
            // context, and that id selects which store's overrides LoadSetting applies.
            var storeId = GetActiveStoreScopeConfiguration(_storeService, _workContext);

            var settings = _settingService.LoadSetting<CategoriesSiteMapSettings>(storeId);

            var widgetZone = Constants.DEFAULT_WIDGET_ZONE;

            if (settings != null)
            {
                widgetZone = settings.WidgetZone;
            }

            // A custom zone overrides whatever zone was chosen above: stored WidgetZone
            // "home_page_bottom" with CustomWidgetZone "" yields "home_page_bottom", while
            // CustomWidgetZone "x" yields "x".
            if (!string.IsNullOrEmpty(settings.CustomWidgetZone))
            {
                widgetZone = settings.CustomWidgetZone;
            }

            // The list always has one element, so the widget is offered for exactly one zone.
            return new List<string> { widgetZone };
        }

        public override void Install()
        {
            // Deleting before creating means a reinstall replaces previously stored values with
            // the defaults instead of keeping them.
            DeleteSettings();
            CreateSettings();

            AddOrUpdatePluginLocaleResources();
            
            base.Install();
        }

        public override void Uninstall()
        {
            DeleteSettings();
            DeletePluginLocaleResources();

            base.Uninstall();
        }

        protected void DeletePluginLocaleResources()
        {
            this.DeletePluginLocaleResource("obrovex.Plugins.Widgets.CustomWidgetZone");
            this.DeletePluginLocaleResource("obrovex.Plugins.Widgets.CustomWidgetZone.Hint");

            this.DeletePluginLocaleResource(Constants.WIDGET_HEADING_RESOURCE_NAME);
        }

        private void DeleteSettings()
        {
            _settingService.DeleteSetting<CategoriesSiteMapSettings>();
        }

        private void CreateSettings()
        {
            // The custom fields are set to empty strings, not null, so GetWidgetZones falls back
            // to WidgetZone until an admin enters a custom zone.
            var settings = new CategoriesSiteMapSettings
            {
                WidgetZone = Constants.DEFAULT_WIDGET_ZONE,
                CustomPublicView = "",
                CustomWidgetZone = "",
            };

            _settingService.SaveSetting(settings);
        }

        private void AddOrUpdatePluginLocaleResources()
        {
            this.AddOrUpdatePluginLocaleResource("obrovex.Plugins.Widgets.CustomWidgetZone", "Custom Widget Zone");
            this.AddOrUpdatePluginLocaleResource("obrovex.Plugins.Widgets.CustomWidgetZone.Hint", "Enter a custom widget zone that you want to display");

            this.AddOrUpdatePluginLocaleResource(Constants.WIDGET_HEADING_RESOURCE_NAME, "Categories");
        }
    }
}
