/*
 * Serves the admin page that configures the mega menu widget for the active store scope. The GET
 * action seeds the locale strings and loads the settings, and on a load where no trial has yet
 * been issued it asks a remote endpoint for a trial code. It then fills the form model with
 * current values, dropdown choices, per-store override flags and the license status. The POST
 * action clamps and normalizes the posted values, writes each setting with its per-store override
 * flag, clears the setting and menu caches once, and then re-runs the GET action so the page shows
 * what was actually stored. Trial fetching, locale seeding and page building all flow through the
 * GET action, so a POST also triggers them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Topics;
using Albelio.Plugin.Widgets.MegaMenu.Domain;
using Albelio.Plugin.Widgets.MegaMenu.Models;
using Albelio.Plugin.Widgets.MegaMenu.Services;
using Albelio.Services.Catalog;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Services.Topics;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Mvc.Filters;

namespace Albelio.Plugin.Widgets.MegaMenu.Controllers
{
    /// <summary>
    /// Admin-only controller in the admin area; antiforgery tokens are validated automatically on
    /// the POST action, and both actions also require the widget-management permission.
    /// </summary>
    [AutoValidateAntiforgeryToken]
    [AuthorizeAdmin]
    [Area(AreaNames.ADMIN)]
    public class MegaMenuController : BasePluginController
    {
        private readonly ICategoryService _categoryService;
        private readonly ILocalizationService _localizationService;
        private readonly INotificationService _notificationService;
        private readonly ISettingService _settingService;
        private readonly IStaticCacheManager _staticCacheManager;
        private readonly IStoreContext _storeContext;
        private readonly ITopicService _topicService;
        /// <summary>
        /// Supplies the validity, error text and expiry shown in the license panel of the
        /// configuration page.
        /// </summary>
        private readonly IMegaMenuLicenseService _licenseService;
        /// <summary>
        /// Used only by the trial request, which asks it for a named client and then sets a
        /// per-request timeout on that client.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Used to resolve the scoped store so the page can show that store's URL.
        /// </summary>
        private readonly IStoreService _storeService;

        /// <summary>
        /// All dependencies arrive through constructor injection, and each one is kept in a
        /// readonly field for the lifetime of the request.
        /// </summary>
        public MegaMenuController(
            ICategoryService categoryService,
            ILocalizationService localizationService,
            INotificationService notificationService,
            ISettingService settingService,
            IStaticCacheManager staticCacheManager,
            IStoreContext storeContext,
            ITopicService topicService,
            IMegaMenuLicenseService licenseService,
            IHttpClientFactory httpClientFactory,
            IStoreService storeService)
        {
            _categoryService = categoryService;
            _localizationService = localizationService;
            _notificationService = notificationService;
            _settingService = settingService;
            _staticCacheManager = staticCacheManager;
            _storeContext = storeContext;
            _topicService = topicService;
            _licenseService = licenseService;
            _httpClientFactory = httpClientFactory;
            _storeService = storeService;
        }

        [CheckPermission(StandardPermission.Configuration.MANAGE_WIDGETS)]
        public async Task<IActionResult> Configure()
        {
            // Must run before the placement labels are looked up below, so that those lookups find
            // the seeded strings rather than falling back to enum names.
            await EnsureLocaleResourcesAsync();

            // A scope of 0 means the all-stores configuration; the per-store override flags
            // further down are read only when the scope is a specific store.
            var storeId = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            // Settings are loaded for the active scope, so a store-level value replaces the shared
            // value wherever one exists.
            var settings = await _settingService.LoadSettingAsync<MegaMenuSettings>(storeId);

            // On first load, silently fetch a free trial license from the license server.
            if (!settings.TrialIssued)
            {
                // TrialIssued becomes true only when a non-blank code comes back. A failed or
                // empty fetch therefore leaves it false, and the request is retried on every later
                // load of this page, including the reload after each save.
                var trialCode = await FetchTrialLicenseAsync(storeId);
                if (!string.IsNullOrWhiteSpace(trialCode))
                {
                    // The trial code overwrites any purchase code already stored for this scope.
                    settings.PurchaseCode = trialCode;
                    settings.TrialIssued = true;
                    await _settingService.SaveSettingAsync(settings, storeId);
                    // Clearing the settings cache makes later reads in this request and in other
                    // requests see the new code and flag.
                    await _settingService.ClearCacheAsync();
                }
            }

            // Builds the form model by copying the settings one to one. Enum placements are
            // exposed as ints to match the select values. TopicsSelectedIds is split from its
            // comma-separated form, so " 3, ,7," becomes ["3","7"], because blank and
            // whitespace-only entries are dropped. Category overrides are turned from stored JSON
            // back into rows.
            var model = new ConfigurationModel
            {
                ActiveStoreScopeConfiguration = storeId,
                PurchaseCode = settings.PurchaseCode,
                WidgetZone = settings.WidgetZone,
                DefaultColumns = settings.DefaultColumns,
                MaxDepth = settings.MaxDepth,
                ShowPictures = settings.ShowPictures,
                ShowProductCount = settings.ShowProductCount,
                ShowManufacturers = settings.ShowManufacturers,
                ShowTopics = settings.ShowTopics,
                ShowFeaturedProducts = settings.ShowFeaturedProducts,
                FeaturedProductsCount = settings.FeaturedProductsCount,
                HideStandardTopMenu = settings.HideStandardTopMenu,
                RootPictureSize = settings.RootPictureSize,
                SubPictureSize = settings.SubPictureSize,
                FeaturedPictureSize = settings.FeaturedPictureSize,
                BannerColumnWidth = settings.BannerColumnWidth,
                CacheTimeMinutes = settings.CacheTimeMinutes,
                AccentColor = settings.AccentColor,
                NavLineColor = settings.NavLineColor,
                ManufacturersPlacement = (int)settings.ManufacturersPlacement,
                TopicsPlacement = (int)settings.TopicsPlacement,
                TopicsSectionTitle = settings.TopicsSectionTitle ?? string.Empty,
                TopicsSelectedIds = (settings.TopicsSelectedIds ?? string.Empty)
                    .Split(',', System.StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => s.Trim()).Where(s => s.Length > 0).ToList(),
                BannerPlacement = (int)settings.BannerPlacement,
                FeaturedProductsPlacement = (int)settings.FeaturedProductsPlacement,
                CategoryOverrides = MegaMenuOverrideStore.Deserialize(settings.CategoryOverridesJson)
            };

            // Only one zone is offered. If the stored WidgetZone is any other value, no item is
            // marked selected.
            foreach (var zone in new[] { "header_after" })
                model.AvailableWidgetZones.Add(new SelectListItem { Value = zone, Text = zone, Selected = zone == settings.WidgetZone });

            // Each placement is offered with its int value as the option value, which is the same
            // form the POST action casts back to the enum.
            foreach (var placement in new[]
            {
                MegaMenuSectionPlacement.RightColumn,
                MegaMenuSectionPlacement.BottomRow,
                MegaMenuSectionPlacement.BottomLeft,
                MegaMenuSectionPlacement.BottomCenter,
                MegaMenuSectionPlacement.BottomRight,
                MegaMenuSectionPlacement.Hidden
            })
            {
                // The resource key is built from the enum name. For BottomRow this gives
                // "Plugins.Widgets.MegaMenu.Placement.BottomRow".
                var label = await _localizationService.GetResourceAsync($"Plugins.Widgets.MegaMenu.Placement.{placement}");
                // If the lookup returns null or empty, the raw enum name such as "BottomCenter" is
                // used as the label.
                if (string.IsNullOrEmpty(label)) label = placement.ToString();
                model.AvailablePlacements.Add(new SelectListItem { Value = ((int)placement).ToString(), Text = label });
            }

            // Only root categories, meaning those whose ParentCategoryId is 0, are offered for
            // overrides. They are sorted by DisplayOrder, and ties are broken by Name.
            var categories = await _categoryService.GetAllCategoriesAsync(0, true);
            foreach (var c in categories.Where(c => c.ParentCategoryId == 0).OrderBy(c => c.DisplayOrder).ThenBy(c => c.Name))
                model.AvailableCategories.Add(new SelectListItem { Value = c.Id.ToString(), Text = c.Name });

            // Topics are loaded for the scoped store and listed alphabetically by title. The
            // option text falls back to SystemName when Title is null.
            var topics = await _topicService.GetAllTopicsAsync(storeId, false, false);
            foreach (var t in topics.OrderBy(t => t.Title))
                model.AvailableTopics.Add(new SelectListItem { Value = t.Id.ToString(), Text = t.Title ?? t.SystemName });

            // Override flags only make sense for a specific store, so for the all-stores scope
            // they all keep their default values.
            if (storeId > 0)
            {
                // Each check reports whether a store-specific value exists for that property, and
                // the view uses this to set the matching override checkbox.
                model.PurchaseCode_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.PurchaseCode, storeId);
                model.WidgetZone_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.WidgetZone, storeId);
                model.DefaultColumns_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.DefaultColumns, storeId);
                model.MaxDepth_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MaxDepth, storeId);
                model.ShowPictures_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ShowPictures, storeId);
                model.ShowProductCount_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ShowProductCount, storeId);
                model.ShowManufacturers_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ShowManufacturers, storeId);
                model.ShowTopics_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ShowTopics, storeId);
                model.ShowFeaturedProducts_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ShowFeaturedProducts, storeId);
                model.FeaturedProductsCount_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.FeaturedProductsCount, storeId);
                model.HideStandardTopMenu_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.HideStandardTopMenu, storeId);
                model.RootPictureSize_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.RootPictureSize, storeId);
                model.SubPictureSize_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.SubPictureSize, storeId);
                model.FeaturedPictureSize_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.FeaturedPictureSize, storeId);
                model.BannerColumnWidth_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.BannerColumnWidth, storeId);
                model.CacheTimeMinutes_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.CacheTimeMinutes, storeId);
                model.AccentColor_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.AccentColor, storeId);
                model.NavLineColor_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.NavLineColor, storeId);
                model.ManufacturersPlacement_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ManufacturersPlacement, storeId);
                model.TopicsPlacement_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.TopicsPlacement, storeId);
                model.TopicsSectionTitle_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.TopicsSectionTitle, storeId);
                model.BannerPlacement_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.BannerPlacement, storeId);
                model.FeaturedProductsPlacement_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.FeaturedProductsPlacement, storeId);
            }

            // The license is checked on every page build, so the panel reflects the code currently
            // stored, including a trial code saved moments earlier.
            var validateResult = await _licenseService.ValidateAsync();
            model.LicenseIsValid = validateResult.IsValid;
            // Null errors become an empty string, so the view always receives a string.
            model.LicenseError = validateResult.Error ?? string.Empty;
            model.LicenseExpiresUtc = validateResult.ExpiresUtc;

            // The store is looked up by the scope id first. When that gives null, for example for
            // the all-stores scope, the current request's store is used instead. The URL is empty
            // if neither is found.
            var currentStore = await _storeService.GetStoreByIdAsync(storeId)
                               ?? await _storeContext.GetCurrentStoreAsync();
            model.CurrentStoreUrl = currentStore?.Url ?? string.Empty;

            return View("~/Plugins/Widgets.MegaMenu/Views/Configure.cshtml", model);
        }

        [HttpPost]
        [CheckPermission(StandardPermission.Configuration.MANAGE_WIDGETS)]
        public async Task<IActionResult> Configure(ConfigurationModel model)
        {
            // An invalid post is not saved. The page is rebuilt from the stored settings by the
            // GET action.
            if (!ModelState.IsValid)
                return await Configure();

            // The scope is re-read from the store context rather than taken from the posted
            // ActiveStoreScopeConfiguration, so it decides which store the values are written to.
            var storeId = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<MegaMenuSettings>(storeId);

            settings.PurchaseCode = model.PurchaseCode;
            settings.WidgetZone = model.WidgetZone;
            // Numeric inputs are forced into fixed ranges before saving. For example, 12 columns
            // becomes 8, 0 columns becomes 1, and a depth of 7 becomes 4.
            settings.DefaultColumns = Math.Clamp(model.DefaultColumns, 1, 8);
            settings.MaxDepth = Math.Clamp(model.MaxDepth, 1, 4);
            settings.ShowPictures = model.ShowPictures;
            settings.ShowProductCount = model.ShowProductCount;
            settings.ShowManufacturers = model.ShowManufacturers;
            settings.ShowTopics = model.ShowTopics;
            settings.ShowFeaturedProducts = model.ShowFeaturedProducts;
            // Only negatives are corrected here, with no upper bound, so -3 is stored as 0.
            settings.FeaturedProductsCount = Math.Max(0, model.FeaturedProductsCount);
            settings.HideStandardTopMenu = model.HideStandardTopMenu;
            // Picture sizes are clamped independently. A root size of 4 becomes 8, and a featured
            // size of 500 becomes 400.
            settings.RootPictureSize = Math.Clamp(model.RootPictureSize, 8, 256);
            settings.SubPictureSize = Math.Clamp(model.SubPictureSize, 8, 256);
            settings.FeaturedPictureSize = Math.Clamp(model.FeaturedPictureSize, 16, 400);
            // A posted width of 80 is stored as 120, and 900 is stored as 600.
            settings.BannerColumnWidth = Math.Clamp(model.BannerColumnWidth, 120, 600);
            // Negative cache times become 0. According to the hint text, a value of 0 disables
            // menu caching.
            settings.CacheTimeMinutes = Math.Max(0, model.CacheTimeMinutes);
            // Blank or whitespace-only colours fall back to the built-in defaults, and any other
            // text is stored as posted.
            settings.AccentColor = string.IsNullOrWhiteSpace(model.AccentColor) ? "#4ab2f1" : model.AccentColor;
            settings.NavLineColor = string.IsNullOrWhiteSpace(model.NavLineColor) ? "#eee" : model.NavLineColor;
            // The posted ints are cast straight back to the placement enum, mirroring the int
            // values the GET action emits in the placement options.
            settings.ManufacturersPlacement = (MegaMenuSectionPlacement)model.ManufacturersPlacement;
            settings.TopicsPlacement = (MegaMenuSectionPlacement)model.TopicsPlacement;
            settings.TopicsSectionTitle = model.TopicsSectionTitle ?? string.Empty;
            // The selected topic ids are joined with commas, the reverse of the split used when
            // the page loads. A null list is stored as an empty string.
            settings.TopicsSelectedIds = string.Join(",", model.TopicsSelectedIds ?? new List<string>());
            settings.BannerPlacement = (MegaMenuSectionPlacement)model.BannerPlacement;
            settings.FeaturedProductsPlacement = (MegaMenuSectionPlacement)model.FeaturedProductsPlacement;

            // Rows without a positive CategoryId are dropped, and only the first row per category
            // is kept. Posted rows with ids 5, 0, 5, 9 become the first 5-row and the 9-row.
            var cleaned = (model.CategoryOverrides ?? new List<MegaMenuCategoryOverride>())
                .Where(o => o.CategoryId > 0)
                .GroupBy(o => o.CategoryId)
                .Select(g => g.First())
                .ToList();
            // The cleaned rows are stored as a single JSON string, which the GET action turns back
            // into rows.
            settings.CategoryOverridesJson = MegaMenuOverrideStore.Serialize(cleaned);

            // Each property is saved with its own override flag, which decides whether the value
            // is kept for the scoped store. Passing false as the last argument skips a cache clear
            // on every call, and the single ClearCacheAsync below runs after all writes instead.
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.PurchaseCode, model.PurchaseCode_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.WidgetZone, model.WidgetZone_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.DefaultColumns, model.DefaultColumns_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MaxDepth, model.MaxDepth_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ShowPictures, model.ShowPictures_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ShowProductCount, model.ShowProductCount_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ShowManufacturers, model.ShowManufacturers_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ShowTopics, model.ShowTopics_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ShowFeaturedProducts, model.ShowFeaturedProducts_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.FeaturedProductsCount, model.FeaturedProductsCount_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.HideStandardTopMenu, model.HideStandardTopMenu_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.RootPictureSize, model.RootPictureSize_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.SubPictureSize, model.SubPictureSize_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.FeaturedPictureSize, model.FeaturedPictureSize_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.BannerColumnWidth, model.BannerColumnWidth_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.CacheTimeMinutes, model.CacheTimeMinutes_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.AccentColor, model.AccentColor_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.NavLineColor, model.NavLineColor_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ManufacturersPlacement, model.ManufacturersPlacement_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.TopicsPlacement, model.TopicsPlacement_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.TopicsSectionTitle, model.TopicsSectionTitle_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.TopicsSelectedIds, true, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.BannerPlacement, model.BannerPlacement_OverrideForStore, storeId, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.FeaturedProductsPlacement, model.FeaturedProductsPlacement_OverrideForStore, storeId, false);

            // The override JSON is always written to store id 0, whatever scope is active.
            await _settingService.SaveSettingAsync(settings, s => s.CategoryOverridesJson, 0, false);

            // One settings-cache clear after all writes makes the reload below and other requests
            // read the new values.
            await _settingService.ClearCacheAsync();
            // Removes cached entries whose keys start with this prefix, so a menu prepared from
            // the old settings is not served after saving.
            await _staticCacheManager.RemoveByPrefixAsync("Albelio.plugin.widgets.megamenu.model");

            // The success message is queued before the page is rebuilt, so it appears on the
            // reloaded configuration page.
            _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));
            // Re-runs the full GET pipeline, including locale seeding and a trial attempt if none
            // has been issued yet, so the form shows the stored values after clamping and
            // defaulting.
            return await Configure();
        }

        /// <summary>
        /// Returns the trial code from the JSON property "licenseKey". It returns an empty string
        /// when the response status is not successful, when the property is missing, or when any
        /// exception occurs. The caller treats empty as a signal to leave the settings unchanged.
        /// </summary>
        private async Task<string> FetchTrialLicenseAsync(int storeId)
        {
            try
            {
                const string TrialApiUrl = "https://licensing.example/api/calculate-license/trial";
                // The store URL sent is that of the current request's store, not the configured
                // scope's store, and it is empty when no store is resolved.
                var store = await _storeContext.GetCurrentStoreAsync();
                var storeUrl = store?.Url ?? string.Empty;
                var albelioVersion = "4.90";
                // Parsing an empty string yields a query collection whose ToString URL-encodes
                // each value. This keeps characters in the store URL from breaking the request.
                var query = HttpUtility.ParseQueryString(string.Empty);
                query["plugin"] = "Widgets.MegaMenu";
                query["storeUrl"] = storeUrl;
                query["albelioVersion"] = albelioVersion;
                query["secret"] = "YOUR_TRIAL_API_SECRET";
                // Trimming a trailing slash stops a "/?" appearing between the path and the query
                // string.
                var requestUrl = $"{TrialApiUrl.TrimEnd('/')}?{query}";
                var client = _httpClientFactory.CreateClient("MegaMenuTrial");
                // A 10-second limit means that an unreachable endpoint delays the configuration
                // page by at most that long before the empty result is returned.
                client.Timeout = TimeSpan.FromSeconds(10);
                var response = await client.GetAsync(requestUrl);
                if (!response.IsSuccessStatusCode) return string.Empty;
                var json = await response.Content.ReadAsStringAsync();
                // The JSON document is disposed when the method returns. A body that is not valid
                // JSON throws, and the catch below turns that into an empty result.
                using var doc = System.Text.Json.JsonDocument.Parse(json);
                // GetString throws when licenseKey is not a JSON string, which also ends in an
                // empty result. A JSON null gives a null string, which is mapped to empty here.
                if (doc.RootElement.TryGetProperty("licenseKey", out var keyEl))
                    return keyEl.GetString() ?? string.Empty;
            }
            catch
            {
                // Network failure: user can still enter a code manually.
            }
            return string.Empty;
        }

        /// <summary>
        /// Upserts every resource string this page and the storefront widget use. It runs on each
        /// GET of the page and so also after each save, which means a missing or deleted string is
        /// restored on the next visit.
        /// </summary>
        private async Task EnsureLocaleResourcesAsync()
        {
            // All pairs are sent in one call. The placement keys follow the "Placement.{enum
            // name}" pattern that the label lookup in the GET action depends on, so renaming an
            // enum member requires renaming its key here too.
            await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
            {
                ["Plugins.Widgets.MegaMenu.License"] = "License",
                ["Plugins.Widgets.MegaMenu.License.Valid"] = "Valid",
                ["Plugins.Widgets.MegaMenu.License.Invalid"] = "Invalid",
                ["Plugins.Widgets.MegaMenu.Fields.PurchaseCode"] = "Purchase code",
                ["Plugins.Widgets.MegaMenu.Fields.PurchaseCode.Hint"] = "Enter the license key for this plugin.",
                ["Plugins.Widgets.MegaMenu.Fields.WidgetZone"] = "Widget zone",
                ["Plugins.Widgets.MegaMenu.Fields.WidgetZone.Hint"] = "The widget zone where the mega menu is rendered.",
                ["Plugins.Widgets.MegaMenu.Fields.DefaultColumns"] = "Default columns",
                ["Plugins.Widgets.MegaMenu.Fields.DefaultColumns.Hint"] = "Number of columns used in a category dropdown when no per-category override is set.",
                ["Plugins.Widgets.MegaMenu.Fields.MaxDepth"] = "Max depth",
                ["Plugins.Widgets.MegaMenu.Fields.MaxDepth.Hint"] = "Maximum subcategory nesting level rendered in a dropdown (1 = direct children only).",
                ["Plugins.Widgets.MegaMenu.Fields.ShowPictures"] = "Show pictures",
                ["Plugins.Widgets.MegaMenu.Fields.ShowPictures.Hint"] = "Render the category thumbnail next to the link.",
                ["Plugins.Widgets.MegaMenu.Fields.ShowProductCount"] = "Show product count",
                ["Plugins.Widgets.MegaMenu.Fields.ShowProductCount.Hint"] = "Append the product count next to each subcategory.",
                ["Plugins.Widgets.MegaMenu.Fields.ShowManufacturers"] = "Show manufacturers column",
                ["Plugins.Widgets.MegaMenu.Fields.ShowManufacturers.Hint"] = "Add an extra column listing manufacturers included in the top menu.",
                ["Plugins.Widgets.MegaMenu.Fields.ShowTopics"] = "Show topics column",
                ["Plugins.Widgets.MegaMenu.Fields.ShowTopics.Hint"] = "Add an extra column listing topics included in the top menu.",
                ["Plugins.Widgets.MegaMenu.Fields.ShowFeaturedProducts"] = "Show featured products",
                ["Plugins.Widgets.MegaMenu.Fields.ShowFeaturedProducts.Hint"] = "Render the featured products of the hovered root category at the bottom of the dropdown.",
                ["Plugins.Widgets.MegaMenu.Fields.FeaturedProductsCount"] = "Featured products count",
                ["Plugins.Widgets.MegaMenu.Fields.FeaturedProductsCount.Hint"] = "How many featured products to display per dropdown.",
                ["Plugins.Widgets.MegaMenu.Fields.HideStandardTopMenu"] = "Hide standard top menu",
                ["Plugins.Widgets.MegaMenu.Fields.HideStandardTopMenu.Hint"] = "Hide albelioCommerce's default top menu so only the mega menu is visible.",
                ["Plugins.Widgets.MegaMenu.Fields.RootPictureSize"] = "Root picture size (px)",
                ["Plugins.Widgets.MegaMenu.Fields.RootPictureSize.Hint"] = "Pixel size of the small picture rendered next to a root category link in the menu bar.",
                ["Plugins.Widgets.MegaMenu.Fields.SubPictureSize"] = "Subcategory picture size (px)",
                ["Plugins.Widgets.MegaMenu.Fields.SubPictureSize.Hint"] = "Pixel size of subcategory thumbnails inside the dropdown panel.",
                ["Plugins.Widgets.MegaMenu.Fields.FeaturedPictureSize"] = "Featured product picture size (px)",
                ["Plugins.Widgets.MegaMenu.Fields.FeaturedPictureSize.Hint"] = "Pixel size of featured-product thumbnails inside the dropdown panel.",
                ["Plugins.Widgets.MegaMenu.Fields.BannerColumnWidth"] = "Right column width (px)",
                ["Plugins.Widgets.MegaMenu.Fields.BannerColumnWidth.Hint"] = "Width of the right-hand column inside the dropdown panel that holds the banner / extra-groups / featured products.",
                ["Plugins.Widgets.MegaMenu.Fields.CacheTimeMinutes"] = "Cache time (minutes)",
                ["Plugins.Widgets.MegaMenu.Fields.CacheTimeMinutes.Hint"] = "Cache the prepared menu (per store + role + language) for this many minutes. 0 disables caching.",
                ["Plugins.Widgets.MegaMenu.Fields.CategoryOverrides"] = "Per-category overrides",
                ["Plugins.Widgets.MegaMenu.Fields.CategoryOverrides.CategoryId"] = "Category",
                ["Plugins.Widgets.MegaMenu.Fields.CategoryOverrides.Columns"] = "Columns",
                ["Plugins.Widgets.MegaMenu.Fields.CategoryOverrides.BannerPictureId"] = "Banner picture id",
                ["Plugins.Widgets.MegaMenu.Fields.CategoryOverrides.BannerLinkUrl"] = "Banner link",
                ["Plugins.Widgets.MegaMenu.Fields.CategoryOverrides.BannerHtml"] = "Banner HTML",
                ["Plugins.Widgets.MegaMenu.Fields.CategoryOverrides.Enabled"] = "Enabled",
                ["Plugins.Widgets.MegaMenu.Fields.CategoryOverrides.Add"] = "Add row",
                ["Plugins.Widgets.MegaMenu.Fields.CategoryOverrides.Remove"] = "Remove",
                ["Plugins.Widgets.MegaMenu.Public.Manufacturers"] = "Brands",
                ["Plugins.Widgets.MegaMenu.Public.Topics"] = "Information",
                ["Plugins.Widgets.MegaMenu.Public.Featured"] = "Featured",
                ["Plugins.Widgets.MegaMenu.Public.ViewAll"] = "View all",
                ["Plugins.Widgets.MegaMenu.Fields.ManufacturersPlacement"] = "Manufacturers placement",
                ["Plugins.Widgets.MegaMenu.Fields.ManufacturersPlacement.Hint"] = "Where to render the manufacturers list inside the dropdown.",
                ["Plugins.Widgets.MegaMenu.Fields.TopicsPlacement"] = "Topics placement",
                ["Plugins.Widgets.MegaMenu.Fields.TopicsPlacement.Hint"] = "Where to render the topics list inside the dropdown.",
                ["Plugins.Widgets.MegaMenu.Fields.TopicsSectionTitle"] = "Topics section title",
                ["Plugins.Widgets.MegaMenu.Fields.TopicsSectionTitle.Hint"] = "Heading displayed above the topics list. Leave empty to use the default \"Information\" label.",
                ["Plugins.Widgets.MegaMenu.Fields.TopicsSelectedIds"] = "Topics to show",
                ["Plugins.Widgets.MegaMenu.Fields.TopicsSelectedIds.Hint"] = "Select which topics appear in the mega menu. Leave all unchecked to show every topic.",
                ["Plugins.Widgets.MegaMenu.Fields.BannerPlacement"] = "Banner placement",
                ["Plugins.Widgets.MegaMenu.Fields.BannerPlacement.Hint"] = "Where to render the banner image / HTML inside the dropdown.",
                ["Plugins.Widgets.MegaMenu.Fields.FeaturedProductsPlacement"] = "Featured products placement",
                ["Plugins.Widgets.MegaMenu.Fields.FeaturedProductsPlacement.Hint"] = "Where to render the featured products row inside the dropdown.",
                ["Plugins.Widgets.MegaMenu.Placement.RightColumn"] = "Right column",
                ["Plugins.Widgets.MegaMenu.Placement.BottomRow"] = "Bottom row (full width)",
                ["Plugins.Widgets.MegaMenu.Placement.BottomLeft"] = "Bottom column – left",
                ["Plugins.Widgets.MegaMenu.Placement.BottomCenter"] = "Bottom column – center",
                ["Plugins.Widgets.MegaMenu.Placement.BottomRight"] = "Bottom column – right",
                ["Plugins.Widgets.MegaMenu.Placement.Hidden"] = "Hidden",
                ["Plugins.Widgets.MegaMenu.Fields.AccentColor"] = "Accent colour",
                ["Plugins.Widgets.MegaMenu.Fields.AccentColor.Hint"] = "Colour used for hover text, the dropdown top border, price text and link highlights.",
                ["Plugins.Widgets.MegaMenu.Fields.NavLineColor"] = "Nav bar line colour",
                ["Plugins.Widgets.MegaMenu.Fields.NavLineColor.Hint"] = "Colour of the thin bottom border on the navigation bar."
            });
        }
    }
}
