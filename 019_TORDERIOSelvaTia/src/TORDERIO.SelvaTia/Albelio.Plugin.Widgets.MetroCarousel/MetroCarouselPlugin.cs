/*
 * Registers a home-page carousel widget: the host asks it for its display zone and for the
 * controller routes that render and configure it, and calls Install and Uninstall to set up or
 * remove its stored state. Install uploads three bundled sample banners through the picture
 * service, saves a settings object that points at them with default slideshow options, and adds
 * the label strings. Uninstall deletes those settings and the same label keys. Both methods call
 * the base implementation last, after their own work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Routing;
using Albelio.Core.Plugins;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Core;

namespace Albelio.Plugin.Widgets.MetroCarousel
{
    /// <summary>
    /// Represents the Metro Carousel plugin
    /// </summary>
    public class MetroCarouselPlugin : BasePlugin, IWidgetPlugin
    {
        #region Fields

        /// <summary>
        /// Only Install and Uninstall use these services; the zone and route methods read no state.
        /// </summary>
        private readonly IPictureService _pictureService;
        private readonly ISettingService _settingService;
        private readonly IWebHelper _webHelper;

        #endregion

        #region Ctor

        /// <summary>
        /// Stores the services as given, with no null checks, so a missing service surfaces only
        /// when Install or Uninstall calls it.
        /// </summary>
        public MetroCarouselPlugin(IPictureService pictureService,
            ISettingService settingService,
            IWebHelper webHelper)
        {
            this._pictureService = pictureService;
            this._settingService = settingService;
            this._webHelper = webHelper;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets widget zones where this widget should be rendered
        /// </summary>
        /// <returns>Widget zones</returns>
        public IList<string> GetWidgetZones()
        {
            // Builds a new one-element list on each call, so a caller can change it without
            // affecting later calls; the widget is offered for the "home_page_top" zone only.
            return new List<string>
            {
                "home_page_top"
            };
        }

        /// <summary>
        /// Gets a route for provider configuration
        /// </summary>
        /// <param name="actionName">Action name</param>
        /// <param name="controllerName">Controller name</param>
        /// <param name="routeValues">Route values</param>
        public void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            // Sends the configuration link to the Configure action of WidgetsMetroCarousel,
            // passing this plugin's Controllers namespace and a null area along as route values.
            actionName = "Configure";
            controllerName = "WidgetsMetroCarousel";
            routeValues = new RouteValueDictionary
            {
                {"Namespaces", "Albelio.Plugin.Widgets.MetroCarousel.Controllers"},
                {"area", null}
            };
        }

        /// <summary>
        /// Gets a route for displaying widget
        /// </summary>
        /// <param name="widgetZone">Widget zone where it's displayed</param>
        /// <param name="actionName">Action name</param>
        /// <param name="controllerName">Controller name</param>
        /// <param name="routeValues">Route values</param>
        public void GetDisplayWidgetRoute(string widgetZone, out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            // Uses the same controller and route values as the configuration route, but targets
            // the PublicInfo action and adds a widgetZone entry that carries the requested zone
            // name, for example "home_page_top".
            actionName = "PublicInfo";
            controllerName = "WidgetsMetroCarousel";
            routeValues = new RouteValueDictionary
            {
                {"Namespaces", "Albelio.Plugin.Widgets.MetroCarousel.Controllers"},
                {"area", null},
                {"widgetZone", widgetZone}
            };
        }

        /// <summary>
        /// Install the plugin
        /// </summary>
        public override void Install()
        {
            //pictures
            var sampleImagesPath = _webHelper.MapPath("~/Plugins/Widgets.MetroCarousel/Content/MetroCarousel/sample-images/");

            // Initializer entries run in order, so banner1.jpg is read and inserted before
            // banner2.jpg is read. If a file is missing, File.ReadAllBytes throws and Install
            // stops, with the earlier banners already inserted and no settings saved. The path
            // ends in a slash, so appending the file name gives a full path. Each of the three
            // filled slots gets empty text and links to the store location. Slots 4 and 5 are left
            // unset: 0 picture ids and null text and links.
            var settings = new MetroCarouselSettings
            {
                Picture1Id = _pictureService.InsertPicture(File.ReadAllBytes(sampleImagesPath + "banner1.jpg"), "image/pjpeg", "banner_1", true, true).Id,
                Text1 = "",
                Link1 = _webHelper.GetStoreLocation(false),
                Picture2Id = _pictureService.InsertPicture(File.ReadAllBytes(sampleImagesPath + "banner2.jpg"), "image/pjpeg", "banner_2", true, true).Id,
                Text2 = "",
                Link2 = _webHelper.GetStoreLocation(false),
                Picture3Id = _pictureService.InsertPicture(File.ReadAllBytes(sampleImagesPath + "banner3.jpg"), "image/pjpeg", "banner_3", true, true).Id,
                Text3 = "",
                Link3 = _webHelper.GetStoreLocation(false),
                AutoPlay = true,
                Duration = "2000",
                Period = "3000",
                Effect = "Fade",
                MarkerPosition = "bottom-right"
            };
            // Saving waits until all three inserts have finished, because the object stores the
            // Ids they return.
            _settingService.SaveSetting(settings, 0);

            //locales
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture1", "Picture 1");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture2", "Picture 2");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture3", "Picture 3");
            // Labels are added for all five slots even though only three are filled above, so
            // slots 4 and 5 have labels as well.
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture4", "Picture 4");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture5", "Picture 5");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture", "Picture");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture.Hint", "Upload picture.");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Text", "Comment");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Text.Hint", "Enter comment for picture. Leave empty if you don't want to display any text.");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Link", "URL");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Link.Hint", "Enter URL. Leave empty if you don't want this picture to be clickable.");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.AutoPlay", "Automatically play slideshow");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.AutoPlay.Hint", "Automatically play slideshow");
            // These labels give the unit for the string values saved above: Period "3000" means
            // 3000 ms between slides, and Duration "2000" means each slide lasts 2000 ms.
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Period", "Period of time (ms) between slides");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Period.Hint", "Period of time (ms) between slides");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Duration", "Duration of time (ms) each slide lasts");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Duration.Hint", "Duration of time (ms) each slide lasts");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Effect", "Slide Transition effect");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.Effect.Hint", "Slide Transition effect");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.MarkerPosition", "Marker placement");
            this.AddOrUpdatePluginLocaleResource("Plugins.Widgets.MetroCarousel.MarkerPosition.Hint", "Marker placement");
            // Base installation runs last, after the plugin's own settings and strings are in
            // place.
            base.Install();
        }

        /// <summary>
        /// Uninstall the plugin
        /// </summary>
        public override void Uninstall()
        {
            //settings
            _settingService.DeleteSetting<MetroCarouselSettings>();

            //locales
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture1");
            // The keys deleted here match the 21 keys Install adds, one for one. A key added there
            // must also be deleted here, or it remains after uninstall.
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture2");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture3");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture4");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture5");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Picture.Hint");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Text");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Text.Hint");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Link");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Link.Hint");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.AutoPlay");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.AutoPlay.Hint");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Period");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Period.Hint");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Duration");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Duration.Hint");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Effect");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.Effect.Hint");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.MarkerPosition");
            this.DeletePluginLocaleResource("Plugins.Widgets.MetroCarousel.MarkerPosition.Hint");

            // Base uninstall runs last, in the same order as Install.
            base.Uninstall();
        }
        #endregion
    }
}
