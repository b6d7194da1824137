/*
 * Renders the instant search widget for a widget zone: if the license service reports the plugin
 * licensed, it resolves the current store, has the search service build that store's widget model
 * and renders it with a fixed view path.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Plugin.Widgets.InstantSearch.Services;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Widgets.InstantSearch.Components;

public class InstantSearchViewComponent : AlbelioViewComponent
{
    private readonly IInstantSearchService _searchService;
    private readonly IInstantSearchLicenseService _licenseService;
    private readonly IStoreContext _storeContext;

    public InstantSearchViewComponent(IInstantSearchService searchService, IInstantSearchLicenseService licenseService, IStoreContext storeContext)
    {
        _searchService = searchService;
        _licenseService = licenseService;
        _storeContext = storeContext;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData = null)
    {
        // An unlicensed plugin renders empty content instead of failing, so the zone just shows
        // nothing; widgetZone and additionalData are never read.
        if (!await _licenseService.IsLicensedAsync())
            return Content(string.Empty);

        var store = await _storeContext.GetCurrentStoreAsync();
        var storeId = store.Id;

        var model = await _searchService.BuildWidgetModelAsync(storeId);

        return View("~/Plugins/Widgets.InstantSearch/Views/Public/InstantSearch.cshtml", model);
    }
}
