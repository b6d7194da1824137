/*
 * Serves the GET search endpoint behind the widget: it trims the query, looks up the current store
 * and working language, and passes them with the category filter to the search service, whose
 * result goes back as camel-cased JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Plugin.Widgets.InstantSearch.Services;
using Albelio.Web.Framework.Controllers;
using System.Threading.Tasks;

namespace Albelio.Plugin.Widgets.InstantSearch.Controllers;

public class InstantSearchPublicController : BasePluginController
{
    private readonly IInstantSearchService _searchService;
    private readonly IStoreContext _storeContext;
    private readonly IWorkContext _workContext;

    public InstantSearchPublicController(
        IInstantSearchService searchService,
        IStoreContext storeContext,
        IWorkContext workContext)
    {
        _searchService = searchService;
        _storeContext = storeContext;
        _workContext = workContext;
    }

    [HttpGet]
    public async Task<IActionResult> Search(string q = "", int categoryId = 0)
    {
        // A blank or whitespace-only query returns JSON with four empty arrays and an empty
        // noResultsHtml, without reaching the store, the language or the service.
        if (string.IsNullOrWhiteSpace(q) || q.Trim().Length < 1)
        {
            return Json(new { products = new object[0], topics = new object[0], manufacturers = new object[0], categories = new object[0], noResultsHtml = "" });
        }

        var store = await _storeContext.GetCurrentStoreAsync();
        var language = await _workContext.GetWorkingLanguageAsync();

        var result = await _searchService.SearchAsync(q.Trim(), categoryId, store.Id, language.Id);

        // Camel-casing makes each PascalCase property name of the result start lowercase in the
        // JSON.
        var jsonSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        return Json(result, jsonSettings);
    }
}
