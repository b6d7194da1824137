/*
 * Declares the search service: a search by query, category, store and language, and a builder of
 * the widget's model for one store.
 */
using System.Threading.Tasks;
using Albelio.Core;
using Albelio.Plugin.Widgets.InstantSearch.Models.Public;

namespace Albelio.Plugin.Widgets.InstantSearch.Services;

public interface IInstantSearchService
{
    Task<InstantSearchResultModel> SearchAsync(string query, int categoryId, int storeId, int languageId);

    Task<InstantSearchWidgetModel> BuildWidgetModelAsync(int storeId);
}
