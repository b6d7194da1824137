/*
 * Backs a storefront carousel widget with five slides, each a picture, text and link, plus
 * playback options. The GET Configure loads the settings for the admin's active store scope into a
 * ConfigurationModel. The POST overload copies the posted values back, saves or deletes each value
 * for that scope, clears the settings cache and re-renders through the GET overload. PublicInfo
 * reads the settings for the current store and turns each picture ID into a URL through
 * GetPictureUrl. GetPictureUrl keeps those URLs in the static cache, which ModelCacheEventConsumer
 * empties by pattern whenever a Setting row is inserted, updated or deleted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Plugin.Widgets.MetroCarousel.Infrastructure.Cache;
using Albelio.Plugin.Widgets.MetroCarousel.Models;
using Albelio.Services.Configuration;
using Albelio.Services.Media;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Controllers;

namespace Albelio.Plugin.Widgets.MetroCarousel.Controllers
{
    /// <summary>
    /// Plugin controller whose actions are all child actions, so they render only inside other
    /// pages: the admin configuration page and the storefront widget zone.
    /// </summary>
    public class WidgetsMetroCarouselController : BasePluginController
    {
        /// <summary>
        /// The work context and store service serve only to find the admin's active store scope,
        /// while the store context supplies the storefront store that PublicInfo reads settings
        /// for.
        /// </summary>
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly IStoreService _storeService;
        private readonly IPictureService _pictureService;
        private readonly ISettingService _settingService;
        /// <summary>
        /// Per the plugin's DependencyRegistrar, this is the named albelio_cache_static cache, the
        /// same named cache whose picture URL entries ModelCacheEventConsumer removes by pattern.
        /// </summary>
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Built by the container, with the registrar binding only the cacheManager parameter, to
        /// the named static cache.
        /// </summary>
        public WidgetsMetroCarouselController(IWorkContext workContext,
            IStoreContext storeContext,
            IStoreService storeService, 
            IPictureService pictureService,
            ISettingService settingService,
            ICacheManager cacheManager)
        {
            _workContext = workContext;
            _storeContext = storeContext;
            _storeService = storeService;
            _pictureService = pictureService;
            _settingService = settingService;
            _cacheManager = cacheManager;
        }
        /// <summary>
        /// Returns the URL for a picture ID and caches it under a key built from
        /// PICTURE_URL_MODEL_KEY, so for ID 12 the key ends in pictureurl-12. On a miss the picture
        /// service is asked once and the result is stored. Later calls for the same ID skip the
        /// service until a Setting insert, update or delete makes ModelCacheEventConsumer remove
        /// every key under the plugin's pattern.
        /// </summary>
        protected string GetPictureUrl(int pictureId)
        {
            string key = string.Format(ModelCacheEventConsumer.PICTURE_URL_MODEL_KEY, pictureId);
            return _cacheManager.Get(key, () => {
                string url = _pictureService.GetPictureUrl(pictureId, 0, false, null, PictureType.Entity);
                // A null URL becomes an empty string, so callers always get a string and
                // PublicInfo's emptiness checks treat a missing picture as absent.
                if (url == null)
                    url = "";
                return url;
            });
        }
        
        /// <summary>
        /// Admin-only child action that fills the configuration form from LoadSetting for the
        /// active store scope. PublicInfo passes a store ID as the scope, so a positive scope is
        /// one store, and the POST handler treats scope 0 as the one that is always saved.
        /// </summary>
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult Configure()
        {
            var storeScope = this.GetActiveStoreScopeConfiguration(_storeService, _workContext);
            var MetroCarouselSettings = _settingService.LoadSetting<MetroCarouselSettings>(storeScope);
            var model = new ConfigurationModel();
            model.AutoPlay = MetroCarouselSettings.AutoPlay;
            model.Duration = MetroCarouselSettings.Duration;
            model.Effect = MetroCarouselSettings.Effect;
            model.MarkerPosition = MetroCarouselSettings.MarkerPosition;
            model.Period = MetroCarouselSettings.Period;
            model.Picture1Id = MetroCarouselSettings.Picture1Id;
            model.Text1 = MetroCarouselSettings.Text1;
            model.Link1 = MetroCarouselSettings.Link1;
            model.Picture2Id = MetroCarouselSettings.Picture2Id;
            model.Text2 = MetroCarouselSettings.Text2;
            model.Link2 = MetroCarouselSettings.Link2;
            model.Picture3Id = MetroCarouselSettings.Picture3Id;
            model.Text3 = MetroCarouselSettings.Text3;
            model.Link3 = MetroCarouselSettings.Link3;
            model.Picture4Id = MetroCarouselSettings.Picture4Id;
            model.Text4 = MetroCarouselSettings.Text4;
            model.Link4 = MetroCarouselSettings.Link4;
            model.Picture5Id = MetroCarouselSettings.Picture5Id;
            model.Text5 = MetroCarouselSettings.Text5;
            model.Link5 = MetroCarouselSettings.Link5;

            model.ActiveStoreScopeConfiguration = storeScope;
            // Override flags are filled only for a positive scope. At scope 0 they keep their
            // model defaults, and the POST handler ignores them there because scope 0 always
            // saves.
            if (storeScope > 0)
            {
                // SettingExists reports whether this store has its own stored value for the
                // property, so each flag shows which fields the store overrides. The POST handler
                // reads the same flags to choose between SaveSetting and DeleteSetting.
                model.AutoPlay_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.AutoPlay, storeScope);
                model.Duration_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Duration, storeScope);
                model.Effect_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Effect, storeScope);
                model.MarkerPosition_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.MarkerPosition, storeScope);
                model.Period_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Period, storeScope);
                model.Picture1Id_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Picture1Id, storeScope);
                model.Text1_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Text1, storeScope);
                model.Link1_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Link1, storeScope);
                model.Picture2Id_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Picture2Id, storeScope);
                model.Text2_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Text2, storeScope);
                model.Link2_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Link2, storeScope);
                model.Picture3Id_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Picture3Id, storeScope);
                model.Text3_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Text3, storeScope);
                model.Link3_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Link3, storeScope);
                model.Picture4Id_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Picture4Id, storeScope);
                model.Text4_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Text4, storeScope);
                model.Link4_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Link4, storeScope);
                model.Picture5Id_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Picture5Id, storeScope);
                model.Text5_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Text5, storeScope);
                model.Link5_OverrideForStore = _settingService.SettingExists(MetroCarouselSettings, x => x.Link5, storeScope);
            }
                
            // Choices for the Effect drop-down. The Value strings, not the display Text, are what
            // the form posts into model.Effect and what gets saved, so PublicInfo hands these
            // lowercase names on to its view.
            var effectList = new List<SelectListItem>();
            effectList.Add(new SelectListItem() { Text = "Slide", Value = "slide" });
            effectList.Add(new SelectListItem() { Text = "Fade", Value = "fade" });
            effectList.Add(new SelectListItem() { Text = "Switch", Value = "switch" });
            effectList.Add(new SelectListItem() { Text = "Slowdown", Value = "slowdown" });
            ViewData["Effect"] = effectList;

            // Marker position choices, handled the same way: the hyphenated Value, such as
            // bottom-left, is what is stored in MarkerPosition.
            var positionList = new List<SelectListItem>();
            positionList.Add(new SelectListItem() { Text = "Bottom Left", Value = "bottom-left" });
            positionList.Add(new SelectListItem() { Text = "Bottom Right", Value = "bottom-right" });
            positionList.Add(new SelectListItem() { Text = "Bottom Center", Value = "bottom-center" });
            positionList.Add(new SelectListItem() { Text = "Top Left", Value = "top-left" });
            positionList.Add(new SelectListItem() { Text = "Top Right", Value = "top-right" });
            positionList.Add(new SelectListItem() { Text = "Top Center", Value = "top-center" });
            ViewData["MarkerPosition"] = positionList;

            return View("Albelio.Plugin.Widgets.MetroCarousel.Views.WidgetsMetroCarousel.Configure", model);
        }

        /// <summary>
        /// Saves the posted form. The posted values are copied onto the settings loaded for the
        /// active scope, and then each property is handled on its own. It is saved when the scope
        /// is 0 or its override box is ticked. Otherwise, for a store scope, that store's own value
        /// is deleted.
        /// </summary>
        [AdminAuthorize]
        [ChildActionOnly]
        [HttpPost]
        public ActionResult Configure(ConfigurationModel model)
        {
            var storeScope = this.GetActiveStoreScopeConfiguration(_storeService, _workContext);
            var MetroCarouselSettings = _settingService.LoadSetting<MetroCarouselSettings>(storeScope);

            MetroCarouselSettings.AutoPlay = model.AutoPlay;
            MetroCarouselSettings.Duration = model.Duration;
            MetroCarouselSettings.Effect = model.Effect;
            MetroCarouselSettings.MarkerPosition = model.MarkerPosition;
            MetroCarouselSettings.Period = model.Period;
            MetroCarouselSettings.Picture1Id = model.Picture1Id;
            MetroCarouselSettings.Text1 = model.Text1;
            MetroCarouselSettings.Link1 = model.Link1;
            MetroCarouselSettings.Picture2Id = model.Picture2Id;
            MetroCarouselSettings.Text2 = model.Text2;
            MetroCarouselSettings.Link2 = model.Link2;
            MetroCarouselSettings.Picture3Id = model.Picture3Id;
            MetroCarouselSettings.Text3 = model.Text3;
            MetroCarouselSettings.Link3 = model.Link3;
            MetroCarouselSettings.Picture4Id = model.Picture4Id;
            MetroCarouselSettings.Text4 = model.Text4;
            MetroCarouselSettings.Link4 = model.Link4;
            MetroCarouselSettings.Picture5Id = model.Picture5Id;
            MetroCarouselSettings.Text5 = model.Text5;
            MetroCarouselSettings.Link5 = model.Link5;

            /* We do not clear cache after each setting update.
             * This behavior can increase performance because cached settings will not be cleared 
             * and loaded from database after each update */
            if (model.Picture1Id_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Picture1Id, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Picture1Id, storeScope);
            // Example: at scope 3 with Text1_OverrideForStore false, the else branch runs and
            // deletes store 3's Text1, while at scope 0 the value is saved whatever the flag says.
            // A negative scope matches neither branch, so nothing is written for it.
            if (model.Text1_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Text1, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Text1, storeScope);
            if (model.Link1_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Link1, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Link1, storeScope);
            if (model.Picture2Id_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Picture2Id, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Picture2Id, storeScope);
            if (model.Text2_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Text2, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Text2, storeScope);
            if (model.Link2_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Link2, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Link2, storeScope);
            if (model.Picture3Id_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Picture3Id, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Picture3Id, storeScope);
            if (model.Text3_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Text3, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Text3, storeScope);
            if (model.Link3_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Link3, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Link3, storeScope);
            if (model.Picture4Id_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Picture4Id, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Picture4Id, storeScope);
            if (model.Text4_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Text4, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Text4, storeScope);
            if (model.Link4_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Link4, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Link4, storeScope);
            if (model.Picture5Id_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Picture5Id, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Picture5Id, storeScope);
            if (model.Text5_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Text5, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Text5, storeScope);
            if (model.Link5_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Link5, storeScope, false);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Link5, storeScope);

            // Unlike the slide fields above, the five playback options pass true as the last
            // argument to SaveSetting. The slide fields pass false, which is the value the comment
            // above ties to not clearing the cache after each save.
            if (model.AutoPlay_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.AutoPlay, storeScope, true);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.AutoPlay, storeScope);
            if (model.Duration_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Duration, storeScope, true);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Duration, storeScope);
            if (model.Effect_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Effect, storeScope, true);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Effect, storeScope);
            if (model.MarkerPosition_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.MarkerPosition, storeScope, true);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.MarkerPosition, storeScope);
            if (model.Period_OverrideForStore || storeScope == 0)
                _settingService.SaveSetting(MetroCarouselSettings, x => x.Period, storeScope, true);
            else if (storeScope > 0)
                _settingService.DeleteSetting(MetroCarouselSettings, x => x.Period, storeScope);

            //now clear settings cache
            _settingService.ClearCache();

            // Re-renders through the GET overload, which reloads the settings after the cache
            // clear above, so the form and its override flags show what was actually stored.
            return Configure();
        }
        
        /// <summary>
        /// Storefront child action for a widget zone. widgetZone is not read, so every zone that
        /// calls it renders the same carousel.
        /// </summary>
        [ChildActionOnly]
        public ActionResult PublicInfo(string widgetZone)
        {
            // The current store's ID is used directly as the settings scope, the same numbering
            // that the admin store scope uses.
            var MetroCarouselSettings = _settingService.LoadSetting<MetroCarouselSettings>(_storeContext.CurrentStore.Id);
            //prepare model
            var model = new PublicInfoModel();

            model.AutoPlay = MetroCarouselSettings.AutoPlay;
            model.Duration = MetroCarouselSettings.Duration;
            model.Effect = MetroCarouselSettings.Effect;
            model.MarkerPosition = MetroCarouselSettings.MarkerPosition;
            model.Period = MetroCarouselSettings.Period;
            // Each slide's picture ID becomes a URL through GetPictureUrl, so every render makes
            // five cache lookups and calls the picture service only on misses.
            model.Picture1Url = GetPictureUrl(MetroCarouselSettings.Picture1Id);
            model.Text1 = MetroCarouselSettings.Text1;
            model.Link1 = MetroCarouselSettings.Link1;
            model.Picture2Url = GetPictureUrl(MetroCarouselSettings.Picture2Id);
            model.Text2 = MetroCarouselSettings.Text2;
            model.Link2 = MetroCarouselSettings.Link2;
            model.Picture3Url = GetPictureUrl(MetroCarouselSettings.Picture3Id);
            model.Text3 = MetroCarouselSettings.Text3;
            model.Link3 = MetroCarouselSettings.Link3;
            model.Picture4Url = GetPictureUrl(MetroCarouselSettings.Picture4Id);
            model.Text4 = MetroCarouselSettings.Text4;
            model.Link4 = MetroCarouselSettings.Link4;
            model.Picture5Url = GetPictureUrl(MetroCarouselSettings.Picture5Id);
            model.Text5 = MetroCarouselSettings.Text5;
            model.Link5 = MetroCarouselSettings.Link5;

            // When none of the five slides has a picture URL, the widget renders no markup at all
            // rather than an empty carousel. A single picture is enough for the view to be
            // rendered.
            if (string.IsNullOrEmpty(model.Picture1Url) &&
                string.IsNullOrEmpty(model.Picture2Url) &&
                string.IsNullOrEmpty(model.Picture3Url) &&
                string.IsNullOrEmpty(model.Picture4Url) &&
                string.IsNullOrEmpty(model.Picture5Url))
                return Content("");

            return View("Albelio.Plugin.Widgets.MetroCarousel.Views.WidgetsMetroCarousel.PublicInfo", model);
        }
    }
}
