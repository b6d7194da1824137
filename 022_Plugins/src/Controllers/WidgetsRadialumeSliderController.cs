/*
 * Serves the admin configuration screen for a slider widget that has up to four slides, each with
 * a picture, texts, a link, a focal point and light-ray settings. The GET Configure loads the
 * settings for the active store scope and requests a trial purchase code once. It then builds the
 * view model with per-store override flags, license status and the store URL. The POST Configure
 * writes the form back setting by setting, clears the settings cache and deletes pictures that no
 * slide and no default setting references any more. Further actions keep extra slider entries as
 * JSON, store-level in the settings and product-level in a product generic attribute, and each
 * public action first checks the widget-management permission.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Stores;
using Albelio.Plugin.Widgets.RadialumeSlider.Models;
using Albelio.Plugin.Widgets.RadialumeSlider.Services;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Messages;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Infrastructure;
using Albelio.Web.Framework.Mvc.Filters;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Web;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Controllers
{
    /// <summary>
    /// Restricted to admin users in the admin area, and anti-forgery tokens are validated
    /// automatically on the POST actions, so the configuration form and the AJAX calls must send
    /// the token.
    /// </summary>
    [AuthorizeAdmin]
    [Area(AreaNames.ADMIN)]
    [AutoValidateAntiforgeryToken]
    public class WidgetsRadialumeSliderController : BasePluginController
    {
        #region Fields

        /// <summary>
        /// Supplies the localized "saved" message and registers the plugin's resource strings in
        /// InitializeLocaleResources.
        /// </summary>
        private readonly ILocalizationService _localizationService;
        /// <summary>
        /// Queues the success messages shown after saves and slider changes on the re-rendered
        /// configuration page.
        /// </summary>
        private readonly INotificationService _notificationService;
        /// <summary>
        /// Checked at the start of every action against the widget-management permission.
        /// </summary>
        private readonly IPermissionService _permissionService;
        /// <summary>
        /// Used only by the POST Configure to load and delete slide pictures that are no longer
        /// referenced.
        /// </summary>
        private readonly IPictureService _pictureService;
        /// <summary>
        /// Loads, saves and checks per-store overrides for the plugin settings, and clears the
        /// settings cache after writes.
        /// </summary>
        private readonly ISettingService _settingService;
        /// <summary>
        /// Gives the active store scope (0 for all stores) and the current store, whose URL is sent
        /// with the trial request.
        /// </summary>
        private readonly IStoreContext _storeContext;
        private readonly IStoreService _storeService;
        /// <summary>
        /// Reports whether the configured purchase code is valid for a scope, returning a valid
        /// flag, an error text and an expiry time.
        /// </summary>
        private readonly IRadialumeSliderLicenseService _licenseService;
        /// <summary>
        /// Holds product-level slider lists as JSON under the "SliderPluginData" key on each
        /// product.
        /// </summary>
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly IProductService _productService;
        /// <summary>
        /// Creates the named client used for the trial license request.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;

        #endregion

        #region Ctor

        /// <summary>
        /// All collaborators come from dependency injection, and the controller keeps no
        /// per-request state of its own beyond these references.
        /// </summary>
        public WidgetsRadialumeSliderController(ILocalizationService localizationService,
            INotificationService notificationService,
            IPermissionService permissionService,
            IPictureService pictureService,
            ISettingService settingService,
            IStoreContext storeContext,
            IStoreService storeService,
            IRadialumeSliderLicenseService licenseService,
            IGenericAttributeService genericAttributeService,
            IProductService productService,
            IHttpClientFactory httpClientFactory)
        {
            _localizationService = localizationService;
            _notificationService = notificationService;
            _permissionService = permissionService;
            _pictureService = pictureService;
            _settingService = settingService;
            _storeContext = storeContext;
            _storeService = storeService;
            _licenseService = licenseService;
            _genericAttributeService = genericAttributeService;
            _productService = productService;
            _httpClientFactory = httpClientFactory;
        }

        #endregion

        #region Methods

        #region Configure

        /// <summary>
        /// Builds the configuration page for the active store scope; the POST and slider actions
        /// also end by calling it, so its trial check and model building run after every save.
        /// </summary>
        public async Task<IActionResult> Configure()
        {
            // Without the permission the access-denied view is returned before any settings are
            // read or any trial request is made.
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
                return AccessDeniedView();

            //load settings for a chosen store scope
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            // The loaded object holds the values effective for this scope, that is store-specific
            // values where they exist and shared ones otherwise.
            var radialumeSliderSettings = await _settingService.LoadSettingAsync<RadialumeSliderSettings>(storeScope);

            // Once TrialIssued is true the remote trial request is never repeated for this scope,
            // even if the stored purchase code is later cleared.
            if (!radialumeSliderSettings.TrialIssued)
            {
                // Returns an empty string on any failure, so an unreachable service leaves
                // TrialIssued false and the request is tried again on the next page load.
                var trialCode = await FetchTrialLicenseAsync(storeScope);
                if (!string.IsNullOrWhiteSpace(trialCode))
                {
                    // The trial code is written into PurchaseCode, so it shows in the form and is
                    // what the license check below validates.
                    radialumeSliderSettings.PurchaseCode = trialCode;
                    radialumeSliderSettings.TrialIssued = true;
                    // The whole settings object is saved for the scope, and the cache is cleared
                    // so the following reads and the license validation see the new code.
                    await _settingService.SaveSettingAsync(radialumeSliderSettings, storeScope);
                    await _settingService.ClearCacheAsync();
                }
            }

            // Copies every stored value into the form model; the SlidersJson text is parsed into a
            // list, and unreadable or empty JSON yields an empty list rather than an error.
            var model = new ConfigurationModel
            {
                Picture1Id = radialumeSliderSettings.Picture1Id,
                Text1 = radialumeSliderSettings.Text1,
                SubText1 = radialumeSliderSettings.SubText1,
                Link1 = radialumeSliderSettings.Link1,
                ButtonText1 = radialumeSliderSettings.ButtonText1,
                AltText1 = radialumeSliderSettings.AltText1,
                FocalPointX1 = radialumeSliderSettings.FocalPointX1,
                FocalPointY1 = radialumeSliderSettings.FocalPointY1,

                Picture2Id = radialumeSliderSettings.Picture2Id,
                Text2 = radialumeSliderSettings.Text2,
                SubText2 = radialumeSliderSettings.SubText2,
                Link2 = radialumeSliderSettings.Link2,
                ButtonText2 = radialumeSliderSettings.ButtonText2,
                AltText2 = radialumeSliderSettings.AltText2,
                FocalPointX2 = radialumeSliderSettings.FocalPointX2,
                FocalPointY2 = radialumeSliderSettings.FocalPointY2,

                Picture3Id = radialumeSliderSettings.Picture3Id,
                Text3 = radialumeSliderSettings.Text3,
                SubText3 = radialumeSliderSettings.SubText3,
                Link3 = radialumeSliderSettings.Link3,
                ButtonText3 = radialumeSliderSettings.ButtonText3,
                AltText3 = radialumeSliderSettings.AltText3,
                FocalPointX3 = radialumeSliderSettings.FocalPointX3,
                FocalPointY3 = radialumeSliderSettings.FocalPointY3,

                Picture4Id = radialumeSliderSettings.Picture4Id,
                Text4 = radialumeSliderSettings.Text4,
                SubText4 = radialumeSliderSettings.SubText4,
                Link4 = radialumeSliderSettings.Link4,
                ButtonText4 = radialumeSliderSettings.ButtonText4,
                AltText4 = radialumeSliderSettings.AltText4,
                FocalPointX4 = radialumeSliderSettings.FocalPointX4,
                FocalPointY4 = radialumeSliderSettings.FocalPointY4,

                SliderTitle = radialumeSliderSettings.SliderTitle,
                SliderSubTitle = radialumeSliderSettings.SliderSubTitle,
                FullScreen = radialumeSliderSettings.FullScreen,
                SliderHeight = radialumeSliderSettings.SliderHeight,
                SliderWidth = radialumeSliderSettings.SliderWidth,
                SlideDuration = radialumeSliderSettings.SlideDuration,

                SunbeamEnabled = radialumeSliderSettings.SunbeamEnabled,
                SunbeamPositionX1 = radialumeSliderSettings.SunbeamPositionX1,
                SunbeamPositionY1 = radialumeSliderSettings.SunbeamPositionY1,
                SunbeamExposure1 = radialumeSliderSettings.SunbeamExposure1,
                SunbeamPositionX2 = radialumeSliderSettings.SunbeamPositionX2,
                SunbeamPositionY2 = radialumeSliderSettings.SunbeamPositionY2,
                SunbeamExposure2 = radialumeSliderSettings.SunbeamExposure2,
                SunbeamPositionX3 = radialumeSliderSettings.SunbeamPositionX3,
                SunbeamPositionY3 = radialumeSliderSettings.SunbeamPositionY3,
                SunbeamExposure3 = radialumeSliderSettings.SunbeamExposure3,
                SunbeamPositionX4 = radialumeSliderSettings.SunbeamPositionX4,
                SunbeamPositionY4 = radialumeSliderSettings.SunbeamPositionY4,
                SunbeamExposure4 = radialumeSliderSettings.SunbeamExposure4,

                PurchaseCode = radialumeSliderSettings.PurchaseCode,

                ActiveStoreScopeConfiguration = storeScope,

                Sliders = DeserializeSliders(radialumeSliderSettings.SlidersJson)
            };

            // Zones are stored as one semicolon-separated string; for example "zone_a; zone_b;;"
            // becomes ["zone_a", "zone_b"] because empty entries are dropped and each name is
            // trimmed, while an empty or blank value falls back to the homepage-top zone.
            model.SelectedWidgetZones = string.IsNullOrWhiteSpace(radialumeSliderSettings.WidgetZones)
                ? new List<string> { PublicWidgetZones.HomepageTop }
                : radialumeSliderSettings.WidgetZones.Split(';', StringSplitOptions.RemoveEmptyEntries)
                    .Select(z => z.Trim()).ToList();
            // Passing the selected zones makes custom names that are not among the built-in zones
            // still appear in the list so they stay selectable.
            model.AvailableWidgetZones = GetAvailableWidgetZones(model.SelectedWidgetZones);

            // Override flags only matter when a single store is chosen; in the all-stores scope
            // (0) they keep their default values and the view presumably hides the checkboxes.
            if (storeScope > 0)
            {
                // Each check asks whether a store-specific value exists for that property, which
                // drives the "override for store" checkbox next to the field.
                model.Picture1Id_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Picture1Id, storeScope);
                model.Text1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Text1, storeScope);
                model.SubText1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SubText1, storeScope);
                model.Link1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Link1, storeScope);
                model.ButtonText1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.ButtonText1, storeScope);
                model.AltText1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.AltText1, storeScope);
                model.FocalPointX1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.FocalPointX1, storeScope);
                model.FocalPointY1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.FocalPointY1, storeScope);

                model.Picture2Id_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Picture2Id, storeScope);
                model.Text2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Text2, storeScope);
                model.SubText2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SubText2, storeScope);
                model.Link2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Link2, storeScope);
                model.ButtonText2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.ButtonText2, storeScope);
                model.AltText2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.AltText2, storeScope);
                model.FocalPointX2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.FocalPointX2, storeScope);
                model.FocalPointY2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.FocalPointY2, storeScope);

                model.Picture3Id_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Picture3Id, storeScope);
                model.Text3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Text3, storeScope);
                model.SubText3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SubText3, storeScope);
                model.Link3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Link3, storeScope);
                model.ButtonText3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.ButtonText3, storeScope);
                model.AltText3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.AltText3, storeScope);
                model.FocalPointX3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.FocalPointX3, storeScope);
                model.FocalPointY3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.FocalPointY3, storeScope);

                model.Picture4Id_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Picture4Id, storeScope);
                model.Text4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Text4, storeScope);
                model.SubText4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SubText4, storeScope);
                model.Link4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.Link4, storeScope);
                model.ButtonText4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.ButtonText4, storeScope);
                model.AltText4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.AltText4, storeScope);
                model.FocalPointX4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.FocalPointX4, storeScope);
                model.FocalPointY4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.FocalPointY4, storeScope);

                // Slider-level layout and branding settings get their own override flags, checked
                // the same way as the per-slide fields.
                model.SliderTitle_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SliderTitle, storeScope);
                model.SliderSubTitle_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SliderSubTitle, storeScope);
                model.FullScreen_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.FullScreen, storeScope);
                model.SliderHeight_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SliderHeight, storeScope);
                model.SliderWidth_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SliderWidth, storeScope);
                model.SlideDuration_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SlideDuration, storeScope);

                // The light-ray settings for all four slides share one enable flag but each
                // position and exposure value has its own override check.
                model.SunbeamEnabled_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamEnabled, storeScope);
                model.SunbeamPositionX1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamPositionX1, storeScope);
                model.SunbeamPositionY1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamPositionY1, storeScope);
                model.SunbeamExposure1_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamExposure1, storeScope);
                model.SunbeamPositionX2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamPositionX2, storeScope);
                model.SunbeamPositionY2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamPositionY2, storeScope);
                model.SunbeamExposure2_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamExposure2, storeScope);
                model.SunbeamPositionX3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamPositionX3, storeScope);
                model.SunbeamPositionY3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamPositionY3, storeScope);
                model.SunbeamExposure3_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamExposure3, storeScope);
                model.SunbeamPositionX4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamPositionX4, storeScope);
                model.SunbeamPositionY4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamPositionY4, storeScope);
                model.SunbeamExposure4_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.SunbeamExposure4, storeScope);

                // The purchase code and widget zones can also differ per store, so their override
                // state is read as well.
                model.PurchaseCode_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.PurchaseCode, storeScope);
                model.WidgetZones_OverrideForStore = await _settingService.SettingExistsAsync(radialumeSliderSettings, x => x.WidgetZones, storeScope);
            }

            // Validation runs after the trial step, so a trial code fetched on this request is
            // already the one being checked.
            var (licenseValid, licenseError, licenseExpires) = await _licenseService.ValidateAsync(storeScope);
            model.LicenseIsValid = licenseValid;
            // A null error is turned into an empty string so the view can always render it without
            // a null check.
            model.LicenseError = licenseError ?? string.Empty;
            model.LicenseExpiresUtc = licenseExpires;

            // The URL shown on the page comes from the scoped store when one is chosen, otherwise
            // from the store serving the request; a missing store gives an empty string.
            string currentStoreUrl;
            if (storeScope > 0)
            {
                var scopedStore = await _storeService.GetStoreByIdAsync(storeScope);
                currentStoreUrl = scopedStore?.Url ?? string.Empty;
            }
            else
            {
                var currentStore = await _storeContext.GetCurrentStoreAsync();
                currentStoreUrl = currentStore?.Url ?? string.Empty;
            }

            model.CurrentStoreUrl = currentStoreUrl;

            // The view is given by its full path because it lives in the plugin folder rather than
            // the default admin view locations.
            return View("~/Plugins/Widgets.RadialumeSlider/Views/Configure.cshtml", model);
        }

        /// <summary>
        /// Saves the submitted form for the active store scope and then re-renders the page through
        /// the GET Configure.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Configure(ConfigurationModel model)
        {
            // The permission is checked before anything is loaded or changed.
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
                return AccessDeniedView();

            //load settings for a chosen store scope
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            // Loading the current settings first lets the previous picture ids be captured before
            // the form values overwrite them.
            var radialumeSliderSettings = await _settingService.LoadSettingAsync<RadialumeSliderSettings>(storeScope);

            // Snapshot of the picture ids in use before this save, used later to find pictures
            // that have just been replaced or cleared.
            var previousPictureIds = new[] {
                radialumeSliderSettings.Picture1Id,
                radialumeSliderSettings.Picture2Id,
                radialumeSliderSettings.Picture3Id,
                radialumeSliderSettings.Picture4Id
            };

            // Every form value is copied onto the loaded settings object; which of them become
            // store-specific is decided by the per-property save calls below.
            radialumeSliderSettings.Picture1Id = model.Picture1Id;
            radialumeSliderSettings.Text1 = model.Text1;
            radialumeSliderSettings.SubText1 = model.SubText1;
            radialumeSliderSettings.Link1 = model.Link1;
            radialumeSliderSettings.ButtonText1 = model.ButtonText1;
            radialumeSliderSettings.AltText1 = model.AltText1;
            radialumeSliderSettings.FocalPointX1 = model.FocalPointX1;
            radialumeSliderSettings.FocalPointY1 = model.FocalPointY1;

            radialumeSliderSettings.Picture2Id = model.Picture2Id;
            radialumeSliderSettings.Text2 = model.Text2;
            radialumeSliderSettings.SubText2 = model.SubText2;
            radialumeSliderSettings.Link2 = model.Link2;
            radialumeSliderSettings.ButtonText2 = model.ButtonText2;
            radialumeSliderSettings.AltText2 = model.AltText2;
            radialumeSliderSettings.FocalPointX2 = model.FocalPointX2;
            radialumeSliderSettings.FocalPointY2 = model.FocalPointY2;

            radialumeSliderSettings.Picture3Id = model.Picture3Id;
            radialumeSliderSettings.Text3 = model.Text3;
            radialumeSliderSettings.SubText3 = model.SubText3;
            radialumeSliderSettings.Link3 = model.Link3;
            radialumeSliderSettings.ButtonText3 = model.ButtonText3;
            radialumeSliderSettings.AltText3 = model.AltText3;
            radialumeSliderSettings.FocalPointX3 = model.FocalPointX3;
            radialumeSliderSettings.FocalPointY3 = model.FocalPointY3;

            radialumeSliderSettings.Picture4Id = model.Picture4Id;
            radialumeSliderSettings.Text4 = model.Text4;
            radialumeSliderSettings.SubText4 = model.SubText4;
            radialumeSliderSettings.Link4 = model.Link4;
            radialumeSliderSettings.ButtonText4 = model.ButtonText4;
            radialumeSliderSettings.AltText4 = model.AltText4;
            radialumeSliderSettings.FocalPointX4 = model.FocalPointX4;
            radialumeSliderSettings.FocalPointY4 = model.FocalPointY4;

            radialumeSliderSettings.SliderTitle = model.SliderTitle;
            radialumeSliderSettings.SliderSubTitle = model.SliderSubTitle;
            radialumeSliderSettings.FullScreen = model.FullScreen;
            radialumeSliderSettings.SliderHeight = model.SliderHeight;
            radialumeSliderSettings.SliderWidth = model.SliderWidth;
            radialumeSliderSettings.SlideDuration = model.SlideDuration;

            radialumeSliderSettings.SunbeamEnabled = model.SunbeamEnabled;
            radialumeSliderSettings.SunbeamPositionX1 = model.SunbeamPositionX1;
            radialumeSliderSettings.SunbeamPositionY1 = model.SunbeamPositionY1;
            radialumeSliderSettings.SunbeamExposure1 = model.SunbeamExposure1;
            radialumeSliderSettings.SunbeamPositionX2 = model.SunbeamPositionX2;
            radialumeSliderSettings.SunbeamPositionY2 = model.SunbeamPositionY2;
            radialumeSliderSettings.SunbeamExposure2 = model.SunbeamExposure2;
            radialumeSliderSettings.SunbeamPositionX3 = model.SunbeamPositionX3;
            radialumeSliderSettings.SunbeamPositionY3 = model.SunbeamPositionY3;
            radialumeSliderSettings.SunbeamExposure3 = model.SunbeamExposure3;
            radialumeSliderSettings.SunbeamPositionX4 = model.SunbeamPositionX4;
            radialumeSliderSettings.SunbeamPositionY4 = model.SunbeamPositionY4;
            radialumeSliderSettings.SunbeamExposure4 = model.SunbeamExposure4;

            // The purchase code is taken from the form as typed, so clearing it here removes a
            // trial code even though TrialIssued stays true.
            radialumeSliderSettings.PurchaseCode = model.PurchaseCode;

            // Selected zones are joined with semicolons, for example ["zone_a", "zone_b"] becomes
            // "zone_a;zone_b"; with no selection the value is empty and the GET shows the
            // homepage-top zone as selected.
            radialumeSliderSettings.WidgetZones = model.SelectedWidgetZones != null
                ? string.Join(";", model.SelectedWidgetZones)
                : string.Empty;

            // Each property is saved with its own override flag and the scope, so a store can keep
            // some values while sharing others; each call passes false as its last argument and
            // the cache is cleared once after all of them.
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Picture1Id, model.Picture1Id_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Text1, model.Text1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SubText1, model.SubText1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Link1, model.Link1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.ButtonText1, model.ButtonText1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.AltText1, model.AltText1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.FocalPointX1, model.FocalPointX1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.FocalPointY1, model.FocalPointY1_OverrideForStore, storeScope, false);

            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Picture2Id, model.Picture2Id_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Text2, model.Text2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SubText2, model.SubText2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Link2, model.Link2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.ButtonText2, model.ButtonText2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.AltText2, model.AltText2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.FocalPointX2, model.FocalPointX2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.FocalPointY2, model.FocalPointY2_OverrideForStore, storeScope, false);

            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Picture3Id, model.Picture3Id_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Text3, model.Text3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SubText3, model.SubText3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Link3, model.Link3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.ButtonText3, model.ButtonText3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.AltText3, model.AltText3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.FocalPointX3, model.FocalPointX3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.FocalPointY3, model.FocalPointY3_OverrideForStore, storeScope, false);

            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Picture4Id, model.Picture4Id_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Text4, model.Text4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SubText4, model.SubText4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.Link4, model.Link4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.ButtonText4, model.ButtonText4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.AltText4, model.AltText4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.FocalPointX4, model.FocalPointX4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.FocalPointY4, model.FocalPointY4_OverrideForStore, storeScope, false);

            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SliderTitle, model.SliderTitle_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SliderSubTitle, model.SliderSubTitle_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.FullScreen, model.FullScreen_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SliderHeight, model.SliderHeight_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SliderWidth, model.SliderWidth_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SlideDuration, model.SlideDuration_OverrideForStore, storeScope, false);

            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamEnabled, model.SunbeamEnabled_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamPositionX1, model.SunbeamPositionX1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamPositionY1, model.SunbeamPositionY1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamExposure1, model.SunbeamExposure1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamPositionX2, model.SunbeamPositionX2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamPositionY2, model.SunbeamPositionY2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamExposure2, model.SunbeamExposure2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamPositionX3, model.SunbeamPositionX3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamPositionY3, model.SunbeamPositionY3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamExposure3, model.SunbeamExposure3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamPositionX4, model.SunbeamPositionX4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamPositionY4, model.SunbeamPositionY4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.SunbeamExposure4, model.SunbeamExposure4_OverrideForStore, storeScope, false);

            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.PurchaseCode, model.PurchaseCode_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(radialumeSliderSettings, x => x.WidgetZones, model.WidgetZones_OverrideForStore, storeScope, false);

            //now clear settings cache
            await _settingService.ClearCacheAsync();

            // Snapshot of the picture ids after the form values were applied, compared against the
            // earlier one.
            var currentPictureIds = new[] {
                radialumeSliderSettings.Picture1Id,
                radialumeSliderSettings.Picture2Id,
                radialumeSliderSettings.Picture3Id,
                radialumeSliderSettings.Picture4Id
            };
            // In a store scope the shared settings are loaded too, so a picture still used by the
            // all-stores configuration is not deleted; in scope 0 the just-updated object already
            // is the shared one.
            var defaultSettings = storeScope > 0 ? await _settingService.LoadSettingAsync<RadialumeSliderSettings>(0) : radialumeSliderSettings;
            // These ids are excluded from deletion in the loop below.
            var defaultPictureIds = new[] { defaultSettings.Picture1Id, defaultSettings.Picture2Id, defaultSettings.Picture3Id, defaultSettings.Picture4Id };

            // Except removes duplicates and ids still in use; for example previous {5, 6, 0, 0},
            // current {7, 6, 0, 0} and defaults {7, 6, 0, 0} leave only picture 5 to delete.
            foreach (var pictureId in previousPictureIds.Except(currentPictureIds).Except(defaultPictureIds))
            {
                // An id with no stored picture, such as an empty slot, returns nothing and is
                // skipped by the null check.
                var previousPicture = await _pictureService.GetPictureByIdAsync(pictureId);
                if (previousPicture != null)
                    await _pictureService.DeletePictureAsync(previousPicture);
            }

            // The message is queued before the page is rebuilt, so it shows on the re-rendered
            // configuration page.
            _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));

            // Re-running the GET logic builds a fresh model from the saved settings rather than
            // echoing the posted model back.
            return await Configure();
        }

        /// <summary>
        /// Registers or overwrites the plugin's admin label and hint texts in one call and answers
        /// with JSON for an AJAX caller.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> InitializeLocaleResources()
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
                return AccessDeniedView();

            // Keys follow the Plugins.Widgets.RadialumeSlider prefix used by the configuration
            // view; existing keys are updated with these English texts, so local edits to them are
            // replaced when this runs.
            await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
            {
                ["Plugins.Widgets.RadialumeSlider.Picture1"] = "Picture 1",
                ["Plugins.Widgets.RadialumeSlider.Picture2"] = "Picture 2",
                ["Plugins.Widgets.RadialumeSlider.Picture3"] = "Picture 3",
                ["Plugins.Widgets.RadialumeSlider.Picture4"] = "Picture 4",
                ["Plugins.Widgets.RadialumeSlider.Picture"] = "Picture",
                ["Plugins.Widgets.RadialumeSlider.Picture.Hint"] = "Upload picture.",
                ["Plugins.Widgets.RadialumeSlider.Text"] = "Slide title",
                ["Plugins.Widgets.RadialumeSlider.Text.Hint"] = "Enter the main title text displayed on the slide. Leave empty if you don't want to display any title.",
                ["Plugins.Widgets.RadialumeSlider.SubText"] = "Slide subtitle",
                ["Plugins.Widgets.RadialumeSlider.SubText.Hint"] = "Enter the subtitle text displayed on the slide. Leave empty if you don't want to display any subtitle.",
                ["Plugins.Widgets.RadialumeSlider.Link"] = "Button URL",
                ["Plugins.Widgets.RadialumeSlider.Link.Hint"] = "URL the button navigates to when clicked. Leave empty for no link.",
                ["Plugins.Widgets.RadialumeSlider.AltText"] = "Image alternate text",
                ["Plugins.Widgets.RadialumeSlider.AltText.Hint"] = "Enter alternate text that will be added to image.",
                ["Plugins.Widgets.RadialumeSlider.SliderSize"] = "Slider Size",
                ["Plugins.Widgets.RadialumeSlider.FullScreen"] = "Full screen",
                ["Plugins.Widgets.RadialumeSlider.FullScreen.Hint"] = "When checked, the slider stretches to fill the entire viewport height. Uncheck to set a fixed height.",
                ["Plugins.Widgets.RadialumeSlider.SliderHeight"] = "Slider height (px)",
                ["Plugins.Widgets.RadialumeSlider.SliderHeight.Hint"] = "Enter the fixed slider height in pixels. Only used when 'Full screen' is unchecked.",
                ["Plugins.Widgets.RadialumeSlider.SliderWidth"] = "Slider width (px)",
                ["Plugins.Widgets.RadialumeSlider.SliderWidth.Hint"] = "Enter the fixed slider width in pixels. Leave 0 for full width. Only used when 'Full screen' is unchecked.",
                ["Plugins.Widgets.RadialumeSlider.SlideDuration"] = "Slide duration (ms)",
                ["Plugins.Widgets.RadialumeSlider.SlideDuration.Hint"] = "Time in milliseconds each slide is displayed before auto-advancing to the next one. Default is 9000 (9 seconds).",
                ["Plugins.Widgets.RadialumeSlider.LightEffect"] = "Light Effect",
                ["Plugins.Widgets.RadialumeSlider.SunbeamEnabled"] = "Enable sunbeam effect",
                ["Plugins.Widgets.RadialumeSlider.SunbeamEnabled.Hint"] = "When checked, cinematic light rays are rendered on each slide.",
                ["Plugins.Widgets.RadialumeSlider.SunbeamPositionX"] = "Light position X (%)",
                ["Plugins.Widgets.RadialumeSlider.SunbeamPositionX.Hint"] = "Horizontal position of the light source in percent (0 = left, 100 = right).",
                ["Plugins.Widgets.RadialumeSlider.SunbeamPositionY"] = "Light position Y (%)",
                ["Plugins.Widgets.RadialumeSlider.SunbeamPositionY.Hint"] = "Vertical position of the light source in percent (0 = top, 100 = bottom).",
                ["Plugins.Widgets.RadialumeSlider.SunbeamExposure"] = "Exposure (brightness)",
                ["Plugins.Widgets.RadialumeSlider.SunbeamExposure.Hint"] = "Overall brightness of the light rays. Higher values produce brighter rays (0–50).",
                ["Plugins.Widgets.RadialumeSlider.ResetSunbeamDefaults"] = "Reset light effects to defaults",
                ["Plugins.Widgets.RadialumeSlider.FocalPointX"] = "Image focus X (%)",
                ["Plugins.Widgets.RadialumeSlider.FocalPointX.Hint"] = "Horizontal focus point in percent (0 = left edge, 50 = center, 100 = right edge). Controls which part of the image stays visible when cropped.",
                ["Plugins.Widgets.RadialumeSlider.FocalPointY"] = "Image focus Y (%)",
                ["Plugins.Widgets.RadialumeSlider.FocalPointY.Hint"] = "Vertical focus point in percent (0 = top edge, 50 = center, 100 = bottom edge). Controls which part of the image stays visible when cropped.",
                ["Plugins.Widgets.RadialumeSlider.Branding"] = "Slider Branding",
                ["Plugins.Widgets.RadialumeSlider.SliderTitle"] = "Slider title",
                ["Plugins.Widgets.RadialumeSlider.SliderTitle.Hint"] = "Main title displayed on the slider (e.g. brand name). Leave empty to hide.",
                ["Plugins.Widgets.RadialumeSlider.SliderSubTitle"] = "Slider subtitle",
                ["Plugins.Widgets.RadialumeSlider.SliderSubTitle.Hint"] = "Subtitle displayed below the title (e.g. tagline). Leave empty to hide.",
                ["Plugins.Widgets.RadialumeSlider.ButtonText"] = "Button text",
                ["Plugins.Widgets.RadialumeSlider.ButtonText.Hint"] = "Text displayed on the call-to-action button for this slide. Leave empty to hide the button.",
                ["Plugins.Widgets.RadialumeSlider.ButtonLink"] = "Button URL",
                ["Plugins.Widgets.RadialumeSlider.ButtonLink.Hint"] = "URL the button navigates to when clicked. Leave empty for no link.",
                ["Plugins.Widgets.RadialumeSlider.PurchaseCode"] = "Purchase code",
                ["Plugins.Widgets.RadialumeSlider.PurchaseCode.Hint"] = "Enter the purchase code from your license to activate the plugin.",
                ["Plugins.Widgets.RadialumeSlider.License"] = "License",
                ["Plugins.Widgets.RadialumeSlider.License.Valid"] = "License is valid",
                ["Plugins.Widgets.RadialumeSlider.License.Invalid"] = "License is not valid",
                ["Plugins.Widgets.RadialumeSlider.WidgetZones"] = "Widget zones",
                ["Plugins.Widgets.RadialumeSlider.WidgetZones.Hint"] = "Select one or more widget zones where the slider should be displayed.",
                ["Plugins.Widgets.RadialumeSlider.WidgetZoneSettings"] = "Widget Zones",
                ["Plugins.Widgets.RadialumeSlider.WidgetZones.CustomPlaceholder"] = "Type custom widget zone name…",
                ["Plugins.Widgets.RadialumeSlider.WidgetZones.AddCustom"] = "Add",
            });

            // Only a success flag is returned; an unauthorized caller gets the access-denied view
            // instead of JSON.
            return Json(new { Result = true });
        }

        #endregion

        #region Multi-slider collection actions

        /// <summary>
        /// Shared by every JSON read in this controller; case-insensitive matching lets camelCase
        /// or PascalCase property names load into the same items, while writes use the serializer
        /// defaults.
        /// </summary>
        private static readonly JsonSerializerOptions _jsonOpts = new()
        {
            PropertyNameCaseInsensitive = true
        };

        /// <summary>
        /// Appends a slider entry to the store-level list held as JSON in the settings, then
        /// re-renders the configuration page.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddSlider(
            string widgetZone, bool fullScreen,
            int sliderHeight, int sliderWidth, int slideDuration,
            int marginTop, int marginRight, int marginBottom, int marginLeft)
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
                return AccessDeniedView();

            // The list is read and written for the active store scope, so in a store scope the
            // change applies to that store only.
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<RadialumeSliderSettings>(storeScope);
            // Empty or unreadable JSON yields an empty list, in which case the new entry becomes
            // the only one and the earlier text is replaced on save.
            var sliders = DeserializeSliders(settings.SlidersJson);

            // A null zone falls back to the homepage-top zone; a height or duration of zero or
            // less becomes 900 and 9000, while width and margins are stored as sent, so a width of
            // 0 stays 0.
            sliders.Add(new SliderCollectionItem
            {
                WidgetZone = widgetZone?.Trim() ?? PublicWidgetZones.HomepageTop,
                FullScreen = fullScreen,
                SliderHeight = sliderHeight > 0 ? sliderHeight : 900,
                SliderWidth = sliderWidth,
                SlideDuration = slideDuration > 0 ? slideDuration : 9000,
                MarginTop = marginTop,
                MarginRight = marginRight,
                MarginBottom = marginBottom,
                MarginLeft = marginLeft
            });

            // The whole list is serialized back into one string; the entries carry no id, so their
            // position in this list is what the update and delete actions address.
            settings.SlidersJson = SerializeSliders(sliders);
            // The override flag is storeScope > 0, so in a store scope the list is always saved as
            // a store-specific value and in scope 0 as the shared one.
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.SlidersJson, storeScope > 0, storeScope, false);
            // Clearing the cache makes the Configure call below and later page renders read the
            // new list.
            await _settingService.ClearCacheAsync();

            // This message and the others in this region are fixed English text rather than
            // localized resources.
            _notificationService.SuccessNotification("Slider added.");
            return await Configure();
        }

        /// <summary>
        /// Replaces the entry at the given position with the bound item and re-renders the page.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> UpdateSlider(int index, SliderCollectionItem item)
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
                return AccessDeniedView();

            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<RadialumeSliderSettings>(storeScope);
            var sliders = DeserializeSliders(settings.SlidersJson);

            // For a list of three entries only indexes 0 to 2 are accepted; anything else saves
            // nothing, shows no message and just re-renders the page.
            if (index >= 0 && index < sliders.Count)
            {
                // The zone is trimmed but not defaulted, so an empty or missing zone is stored as
                // given.
                item.WidgetZone = item.WidgetZone?.Trim();
                // The same fallbacks as AddSlider apply, so 0 or a negative height becomes 900 and
                // a non-positive duration becomes 9000.
                if (item.SliderHeight <= 0) item.SliderHeight = 900;
                if (item.SlideDuration <= 0) item.SlideDuration = 9000;
                // The entry is replaced as a whole, so any field missing from the request takes
                // its default rather than the old value.
                sliders[index] = item;
                settings.SlidersJson = SerializeSliders(sliders);
                await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.SlidersJson, storeScope > 0, storeScope, false);
                await _settingService.ClearCacheAsync();
                _notificationService.SuccessNotification("Slider updated.");
            }

            return await Configure();
        }

        /// <summary>
        /// Removes the entry at the given position; later entries shift down by one, so an index
        /// read before the delete may point elsewhere afterwards.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DeleteSlider(int index)
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
                return AccessDeniedView();

            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<RadialumeSliderSettings>(storeScope);
            var sliders = DeserializeSliders(settings.SlidersJson);

            // Out-of-range indexes change nothing and only re-render the page.
            if (index >= 0 && index < sliders.Count)
            {
                sliders.RemoveAt(index);
                settings.SlidersJson = SerializeSliders(sliders);
                // An empty list is still saved as JSON for the scope, unlike the product-level
                // delete.
                await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.SlidersJson, storeScope > 0, storeScope, false);
                await _settingService.ClearCacheAsync();
                _notificationService.SuccessNotification("Slider removed.");
            }

            return await Configure();
        }

        /// <summary>
        /// Adds a slider entry to a single product and answers with a JSON success flag and message
        /// for an AJAX caller, without re-rendering the page.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddProductSlider(
            int productId, string widgetZone, bool fullScreen,
            int sliderWidth, int sliderHeight, int slideDuration,
            int marginTop, int marginRight, int marginBottom, int marginLeft)
        {
            // Unlike the store-level actions, a permission failure is reported as JSON so the
            // calling script can show it.
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
                return Json(new { success = false, message = "Access denied." });

            // An unknown product id stops here with a JSON error and nothing is written.
            var product = await _productService.GetProductByIdAsync(productId);
            if (product == null)
                return Json(new { success = false, message = "Product not found." });

            // Unreadable stored JSON comes back as an empty list, so adding then replaces it with
            // a one-item list.
            var sliders = await GetProductSlidersAsync(product);
            // A null zone defaults to the product-details-before-collateral zone; height and
            // duration get the same 900 and 9000 fallbacks as store-level sliders.
            sliders.Add(new SliderCollectionItem
            {
                WidgetZone = widgetZone?.Trim() ?? PublicWidgetZones.ProductDetailsBeforeCollateral,
                FullScreen = fullScreen,
                SliderHeight = sliderHeight > 0 ? sliderHeight : 900,
                SliderWidth = sliderWidth,
                SlideDuration = slideDuration > 0 ? slideDuration : 9000,
                MarginTop = marginTop,
                MarginRight = marginRight,
                MarginBottom = marginBottom,
                MarginLeft = marginLeft
            });
            // The full list is written back to the product's generic attribute; no settings cache
            // is involved here.
            await SaveProductSlidersAsync(product, sliders);
            return Json(new { success = true, message = "Slider added to product." });
        }

        /// <summary>
        /// Replaces one product slider entry by position, with the same trimming and fallbacks as
        /// UpdateSlider, and reports the result as JSON.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> UpdateProductSlider(int productId, int index, SliderCollectionItem item)
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
                return Json(new { success = false, message = "Access denied." });

            var product = await _productService.GetProductByIdAsync(productId);
            if (product == null)
                return Json(new { success = false, message = "Product not found." });

            var sliders = await GetProductSlidersAsync(product);
            // An index outside 0 to Count minus 1 is reported as an error and nothing is saved.
            if (index < 0 || index >= sliders.Count)
                return Json(new { success = false, message = "Invalid index." });

            // The zone is trimmed but not defaulted, matching UpdateSlider.
            item.WidgetZone = item.WidgetZone?.Trim();
            if (item.SliderHeight <= 0) item.SliderHeight = 900;
            if (item.SlideDuration <= 0) item.SlideDuration = 9000;
            sliders[index] = item;
            await SaveProductSlidersAsync(product, sliders);
            return Json(new { success = true, message = "Product slider updated." });
        }

        /// <summary>
        /// Removes one product slider entry by position and reports the outcome as JSON.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DeleteProductSlider(int productId, int index)
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Configuration.MANAGE_WIDGETS))
                return Json(new { success = false, message = "Access denied." });

            var product = await _productService.GetProductByIdAsync(productId);
            if (product == null)
                return Json(new { success = false, message = "Product not found." });

            var sliders = await GetProductSlidersAsync(product);
            if (index < 0 || index >= sliders.Count)
                return Json(new { success = false, message = "Invalid index." });

            // Entries after the removed one move down by one position.
            sliders.RemoveAt(index);
            // When the last entry is removed the attribute is saved as null rather than as an
            // empty JSON array, leaving no slider data on the product.
            if (sliders.Any())
                await SaveProductSlidersAsync(product, sliders);
            else
                await _genericAttributeService.SaveAttributeAsync<string>(product, "SliderPluginData", null);

            return Json(new { success = true, message = "Slider removed from product." });
        }

        /// <summary>
        /// Reads the product's slider list from its generic attribute; a missing, blank,
        /// null-literal or malformed value all give an empty list, so callers never get null.
        /// </summary>
        private async Task<IList<SliderCollectionItem>> GetProductSlidersAsync(Product product)
        {
            var json = await _genericAttributeService.GetAttributeAsync<string>(product, "SliderPluginData");
            if (string.IsNullOrWhiteSpace(json))
                return new List<SliderCollectionItem>();
            // Any deserialization exception is swallowed and treated as no sliders.
            try { return JsonSerializer.Deserialize<List<SliderCollectionItem>>(json, _jsonOpts) ?? new List<SliderCollectionItem>(); }
            catch { return new List<SliderCollectionItem>(); }
        }

        /// <summary>
        /// Writes the list as JSON under the same attribute key the read side uses.
        /// </summary>
        private async Task SaveProductSlidersAsync(Product product, IList<SliderCollectionItem> sliders)
        {
            // Serialized with default options, so property names keep their declared casing; the
            // case-insensitive read options accept them back.
            var json = JsonSerializer.Serialize(sliders);
            await _genericAttributeService.SaveAttributeAsync(product, "SliderPluginData", json);
        }

        /// <summary>
        /// Parses the store-level SlidersJson setting with the same empty-list fallbacks as the
        /// product-level reader.
        /// </summary>
        private static IList<SliderCollectionItem> DeserializeSliders(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return new List<SliderCollectionItem>();
            try
            {
                // A JSON null literal deserializes to null and is replaced by an empty list here.
                return JsonSerializer.Deserialize<List<SliderCollectionItem>>(json, _jsonOpts)
                    ?? new List<SliderCollectionItem>();
            }
            catch
            {
                // Malformed JSON also ends as an empty list, so the page still renders and the
                // next save overwrites the stored text.
                return new List<SliderCollectionItem>();
            }
        }

        /// <summary>
        /// Counterpart of DeserializeSliders; writing with default options and reading
        /// case-insensitively keep the two in step.
        /// </summary>
        private static string SerializeSliders(IList<SliderCollectionItem> sliders)
        {
            return JsonSerializer.Serialize(sliders);
        }

        #endregion

        /// <summary>
        /// Builds the zone dropdown from the built-in public widget zone names plus any extra names
        /// already selected, sorted and without duplicates.
        /// </summary>
        private IList<SelectListItem> GetAvailableWidgetZones(IList<string> selectedZones = null)
        {
            // Reflection collects the values of every public static string property on
            // PublicWidgetZones, so a newly added property appears in the list without code
            // changes here.
            var zonesFromClass = typeof(PublicWidgetZones)
                .GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string))
                .Select(p => (string)p.GetValue(null))
                .ToHashSet()!;

            // The sorted set orders names with the default string comparer and collapses a
            // selected zone that matches a built-in one into one entry.
            var allZones = new SortedSet<string>(zonesFromClass);

            // Custom zone names saved earlier are added so the list still offers them; null or
            // empty names are left out.
            if (selectedZones != null)
            {
                foreach (var zone in selectedZones.Where(z => !string.IsNullOrEmpty(z)))
                    allZones.Add(zone);
            }

            // Display text and value are both the raw zone name, which is what the POST joins back
            // into the semicolon-separated setting.
            return allZones
                .Select(z => new SelectListItem { Text = z, Value = z })
                .ToList();
        }

        /// <summary>
        /// Asks the remote licensing service for a trial code for this plugin and the current store
        /// URL; returns the code or an empty string on any failure.
        /// </summary>
        private async Task<string> FetchTrialLicenseAsync(int storeId)
        {
            try
            {
                // The request uses the store serving the current request, and a missing store or
                // URL is sent as an empty string.
                var store = await _storeContext.GetCurrentStoreAsync();
                var storeUrl = store?.Url ?? string.Empty;
                var albelioVersion = "4.90";

                // Parsing an empty string gives a writable query collection whose ToString
                // produces a URL-encoded query, so values such as the store URL are escaped
                // correctly.
                var query = HttpUtility.ParseQueryString(string.Empty);
                query["plugin"] = "Widgets.RadialumeSlider";
                query["storeUrl"] = storeUrl;
                query["albelioVersion"] = albelioVersion;
                query["secret"] = "YOUR_TRIAL_SECRET";

                // The trailing slash is trimmed before the encoded query is appended after the
                // question mark.
                var requestUrl = $"{"https://licensing.example/api/calculate-license/trial".TrimEnd('/')}?{query}";

                // A named client lets its handler and other options be configured where the client
                // factory is registered.
                var client = _httpClientFactory.CreateClient("RadialumeSliderTrial");
                // The timeout bounds how long the configuration page waits for the service; a
                // timeout throws and ends in the empty result.
                client.Timeout = TimeSpan.FromSeconds(10);

                var response = await client.GetAsync(requestUrl);
                // Any non-success status counts as no trial, leaving TrialIssued false so the GET
                // tries again next time.
                if (!response.IsSuccessStatusCode)
                    return string.Empty;

                // The body is expected to be a JSON object; a body that is not valid JSON throws
                // and is caught below.
                var json = await response.Content.ReadAsStringAsync();
                using var doc = JsonDocument.Parse(json);
                // Only a licenseKey property is read; a JSON null gives an empty string, and a
                // non-string value throws and is caught.
                if (doc.RootElement.TryGetProperty("licenseKey", out var keyEl))
                    return keyEl.GetString() ?? string.Empty;
            }
            catch
            {
            }

            // Reached on every failure path, including a response without licenseKey, and
            // Configure treats the empty string as no trial code.
            return string.Empty;
        }

        #endregion
    }
}
