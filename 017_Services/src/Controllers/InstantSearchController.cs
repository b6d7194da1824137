/*
 * Serves the admin configuration page of the instant search widget: it shows the settings and
 * saves them per store scope. The GET action loads settings for the active scope and requests a
 * trial license key once if none has been issued yet. It then copies the settings into a view
 * model and adds dropdown choices, per-store override flags, the license check result and a store
 * URL before rendering the view. The POST action copies the posted model onto freshly loaded
 * settings and saves each property according to its override flag. It then clears the setting
 * cache once and re-runs the GET action, so the page shows what was stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Core;
using Albelio.Plugin.Widgets.InstantSearch.Models;
using Albelio.Plugin.Widgets.InstantSearch.Services;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Mvc.Filters;

namespace Albelio.Plugin.Widgets.InstantSearch.Controllers;

[Area(AreaNames.ADMIN)]
[AuthorizeAdmin]
[AutoValidateAntiforgeryToken]
public class InstantSearchController : BasePluginController
{
    #region Fields

    private readonly ILocalizationService _localizationService;
    private readonly INotificationService _notificationService;
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;
    private readonly IStoreService _storeService;
    /// <summary>
    /// _licenseService is used only by the GET action's license check, and _httpClientFactory only
    /// by FetchTrialLicenseAsync.
    /// </summary>
    private readonly IInstantSearchLicenseService _licenseService;
    private readonly IHttpClientFactory _httpClientFactory;

    #endregion

    #region Ctor

    public InstantSearchController(ILocalizationService localizationService,
        INotificationService notificationService,
        ISettingService settingService,
        IStoreContext storeContext,
        IStoreService storeService,
        IInstantSearchLicenseService licenseService,
        IHttpClientFactory httpClientFactory)
    {
        _localizationService = localizationService;
        _notificationService = notificationService;
        _settingService = settingService;
        _storeContext = storeContext;
        _storeService = storeService;
        _licenseService = licenseService;
        _httpClientFactory = httpClientFactory;
    }

    #endregion

    #region Methods

    /// <summary>
    /// The POST action also uses this action to render, both after failed validation and after
    /// saving, so any change here affects all three paths.
    /// </summary>
    [CheckPermission(StandardPermission.Configuration.MANAGE_WIDGETS)]
    public async Task<IActionResult> Configure()
    {
        // A storeId of 0 selects the shared all-stores scope, and a positive id selects one store;
        // the override flags and the store URL lookup below both branch on this value.
        var storeId = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        var settings = await _settingService.LoadSettingAsync<InstantSearchSettings>(storeId);

        // Fetch and store trial code on first configure visit
        if (!settings.TrialIssued)
        {
            // This runs on each visit until a key is obtained, because a failed or empty fetch
            // leaves TrialIssued false and the next visit tries again.
            var trialCode = await FetchTrialLicenseAsync(storeId);
            if (!string.IsNullOrWhiteSpace(trialCode))
            {
                // The trial key overwrites any stored purchase code, and the flag set with it
                // stops this branch from running again for this scope.
                settings.PurchaseCode = trialCode;
                settings.TrialIssued = true;
                await _settingService.SaveSettingAsync(settings, storeId);
                // Clearing the cache after the save stops later setting loads from returning
                // values cached before the trial key was stored.
                await _settingService.ClearCacheAsync();
            }
        }

        // Alignment is passed as its int value so it matches the option values built below.
        var model = new ConfigurationModel
        {
            ActiveStoreScopeConfiguration = storeId,
            PurchaseCode = settings.PurchaseCode,
            WidgetZone = settings.WidgetZone,
            MinQueryLength = settings.MinQueryLength,
            DebounceMs = settings.DebounceMs,
            MaxProducts = settings.MaxProducts,
            MaxCategories = settings.MaxCategories,
            MaxManufacturers = settings.MaxManufacturers,
            MaxTopics = settings.MaxTopics,
            SearchDescriptions = settings.SearchDescriptions,
            SearchProductTags = settings.SearchProductTags,
            SearchManufacturers = settings.SearchManufacturers,
            SearchTopics = settings.SearchTopics,
            ShowCategoryScope = settings.ShowCategoryScope,
            ShowThumbnails = settings.ShowThumbnails,
            ThumbnailSize = settings.ThumbnailSize,
            ShowPrice = settings.ShowPrice,
            Alignment = (int)settings.Alignment,
            MarginTop = settings.MarginTop,
            MarginRight = settings.MarginRight,
            MarginBottom = settings.MarginBottom,
            MarginLeft = settings.MarginLeft,
        };

        // Option values are the enum's int values as strings ("0", "1", "2"), so the posted int
        // maps back to the enum through the cast in the POST action.
        model.AvailableAlignments.Add(new SelectListItem(await _localizationService.GetResourceAsync("Plugins.Widgets.InstantSearch.Alignment.Left"), ((int)InstantSearchAlignment.Left).ToString()));
        model.AvailableAlignments.Add(new SelectListItem(await _localizationService.GetResourceAsync("Plugins.Widgets.InstantSearch.Alignment.Center"), ((int)InstantSearchAlignment.Center).ToString()));
        model.AvailableAlignments.Add(new SelectListItem(await _localizationService.GetResourceAsync("Plugins.Widgets.InstantSearch.Alignment.Right"), ((int)InstantSearchAlignment.Right).ToString()));

        foreach (var widgetZone in GetAvailableWidgetZones())
            model.AvailableWidgetZones.Add(widgetZone);

        // Override flags are read only when a specific store is selected; at the all-stores scope
        // they keep the model's defaults.
        if (storeId > 0)
        {
            model.PurchaseCode_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.PurchaseCode, storeId);
            model.WidgetZone_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.WidgetZone, storeId);
            model.MinQueryLength_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MinQueryLength, storeId);
            model.DebounceMs_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.DebounceMs, storeId);
            model.MaxProducts_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MaxProducts, storeId);
            model.MaxCategories_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MaxCategories, storeId);
            model.MaxManufacturers_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MaxManufacturers, storeId);
            model.MaxTopics_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MaxTopics, storeId);
            model.SearchDescriptions_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.SearchDescriptions, storeId);
            model.SearchProductTags_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.SearchProductTags, storeId);
            model.SearchManufacturers_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.SearchManufacturers, storeId);
            model.SearchTopics_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.SearchTopics, storeId);
            model.ShowCategoryScope_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ShowCategoryScope, storeId);
            model.ShowThumbnails_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ShowThumbnails, storeId);
            model.ThumbnailSize_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ThumbnailSize, storeId);
            model.ShowPrice_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.ShowPrice, storeId);
            model.Alignment_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.Alignment, storeId);
            model.MarginTop_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MarginTop, storeId);
            model.MarginRight_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MarginRight, storeId);
            model.MarginBottom_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MarginBottom, storeId);
            model.MarginLeft_OverrideForStore = await _settingService.SettingExistsAsync(settings, s => s.MarginLeft, storeId);
        }

        // A null error or debug text becomes an empty string, so the view never receives null for
        // these fields.
        var (validateIsValid, validateError, validateExpiry, validateDebugInfo) = await _licenseService.ValidateWithDebugAsync();
        model.LicenseIsValid = validateIsValid;
        model.LicenseError = validateError ?? string.Empty;
        model.LicenseExpiresUtc = validateExpiry;
        model.LicenseDebugInfo = validateDebugInfo ?? string.Empty;

        // When a specific store is selected, that store's URL is shown; at the all-stores scope
        // the current store is used instead, and a missing store yields an empty URL.
        var store = storeId > 0
            ? await _storeService.GetStoreByIdAsync(storeId)
            : await _storeContext.GetCurrentStoreAsync();
        model.CurrentStoreUrl = store?.Url ?? string.Empty;

        return View("~/Plugins/Widgets.InstantSearch/Views/Configure.cshtml", model);
    }

    [HttpPost]
    [CheckPermission(StandardPermission.Configuration.MANAGE_WIDGETS)]
    public async Task<IActionResult> Configure(ConfigurationModel model)
    {
        // On invalid input, the GET action rebuilds the page from stored settings, not from the
        // posted model.
        if (!ModelState.IsValid)
            return await Configure();

        var storeId = await _storeContext.GetActiveStoreScopeConfigurationAsync();
        // Loading first keeps properties that are not on the model, such as TrialIssued, at their
        // stored values when the object is saved.
        var settings = await _settingService.LoadSettingAsync<InstantSearchSettings>(storeId);
        settings.PurchaseCode = model.PurchaseCode;
        settings.WidgetZone = model.WidgetZone;
        settings.MinQueryLength = model.MinQueryLength;
        settings.DebounceMs = model.DebounceMs;
        settings.MaxProducts = model.MaxProducts;
        settings.MaxCategories = model.MaxCategories;
        settings.MaxManufacturers = model.MaxManufacturers;
        settings.MaxTopics = model.MaxTopics;
        settings.SearchDescriptions = model.SearchDescriptions;
        settings.SearchProductTags = model.SearchProductTags;
        settings.SearchManufacturers = model.SearchManufacturers;
        settings.SearchTopics = model.SearchTopics;
        settings.ShowCategoryScope = model.ShowCategoryScope;
        settings.ShowThumbnails = model.ShowThumbnails;
        settings.ThumbnailSize = model.ThumbnailSize;
        settings.ShowPrice = model.ShowPrice;
        settings.Alignment = (InstantSearchAlignment)model.Alignment;
        settings.MarginTop = model.MarginTop;
        settings.MarginRight = model.MarginRight;
        settings.MarginBottom = model.MarginBottom;
        settings.MarginLeft = model.MarginLeft;

        // Each property is saved through its own override flag for the active scope. Every call
        // passes the same false final argument, and the cache is cleared once after all of them.
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.PurchaseCode, model.PurchaseCode_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.WidgetZone, model.WidgetZone_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MinQueryLength, model.MinQueryLength_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.DebounceMs, model.DebounceMs_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MaxProducts, model.MaxProducts_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MaxCategories, model.MaxCategories_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MaxManufacturers, model.MaxManufacturers_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MaxTopics, model.MaxTopics_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.SearchDescriptions, model.SearchDescriptions_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.SearchProductTags, model.SearchProductTags_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.SearchManufacturers, model.SearchManufacturers_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.SearchTopics, model.SearchTopics_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ShowCategoryScope, model.ShowCategoryScope_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ShowThumbnails, model.ShowThumbnails_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ThumbnailSize, model.ThumbnailSize_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.ShowPrice, model.ShowPrice_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.Alignment, model.Alignment_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MarginTop, model.MarginTop_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MarginRight, model.MarginRight_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MarginBottom, model.MarginBottom_OverrideForStore, storeId, false);
        await _settingService.SaveSettingOverridablePerStoreAsync(settings, s => s.MarginLeft, model.MarginLeft_OverrideForStore, storeId, false);

        // At the all-stores scope the whole settings object is also saved, which writes
        // TrialIssued back as it was loaded.
        if (storeId == 0)
            await _settingService.SaveSettingAsync(settings, storeId);
        await _settingService.ClearCacheAsync();

        _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));
        // Re-running the GET action reloads the settings, so the page shows the stored values
        // together with the success notice.
        return await Configure();
    }

    #endregion

    #region Helpers

    /// <summary>
    /// A fixed list of five header zones for the dropdown. Each item's text and value are the same
    /// zone name, so WidgetZone stores the raw name.
    /// </summary>
    private static IList<SelectListItem> GetAvailableWidgetZones() => new[]
    {
        "header_before",
        "header_middle",
        "header_after",
        "header_links_before",
        "header_links_after"
    }
    .Select(z => new SelectListItem { Text = z, Value = z })
    .ToList();

    /// <summary>
    /// Silently calls the license API to create a trial and returns the license key, or string.Empty on any error.
    /// </summary>
    private async Task<string> FetchTrialLicenseAsync(int storeId)
    {
        // Every failure ends in the empty-string return, because network errors, the timeout,
        // malformed JSON and a non-string licenseKey all throw into the catch below.
        try
        {
            // The store URL comes from the current store context; if there is no store, an empty
            // storeUrl is sent.
            var store = await _storeContext.GetCurrentStoreAsync();
            var storeUrl = store?.Url ?? string.Empty;
            const string albelioVersion = "4.90";

            // ParseQueryString on an empty string gives a writable collection whose ToString
            // percent-encodes each value, so characters such as ':' and '/' in the store URL are
            // encoded.
            var query = System.Web.HttpUtility.ParseQueryString(string.Empty);
            query["plugin"] = "Widgets.InstantSearch";
            query["storeUrl"] = storeUrl;
            query["albelioVersion"] = albelioVersion;
            query["secret"] = InstantSearchTrialDefaults.ApiSecret;

            // TrimEnd removes trailing slashes from the base address, so a base ending in '/'
            // gives "base?plugin=..." rather than "base/?plugin=...".
            var requestUrl = $"{InstantSearchTrialDefaults.ApiUrl.TrimEnd('/')}?{query}";

            // A new named client is created for each call. The 10-second timeout limits how long
            // the configure page waits on the license API.
            var client = _httpClientFactory.CreateClient(InstantSearchTrialDefaults.HttpClientName);
            client.Timeout = TimeSpan.FromSeconds(10);

            var response = await client.GetAsync(requestUrl);
            // A non-success status code returns empty without reading the body.
            if (!response.IsSuccessStatusCode)
                return string.Empty;

            var json = await response.Content.ReadAsStringAsync();
            // Parse throws on malformed JSON, which the catch turns into an empty result; the
            // using declaration disposes the document.
            using var doc = JsonDocument.Parse(json);
            // A missing licenseKey property falls through to the empty return, and a JSON null
            // value makes GetString return null, which is mapped to empty.
            if (doc.RootElement.TryGetProperty("licenseKey", out var keyEl))
                return keyEl.GetString() ?? string.Empty;
        }
        catch
        {
            // Silent - do not interrupt the configure page if trial fetch fails
        }

        return string.Empty;
    }

    #endregion
}
