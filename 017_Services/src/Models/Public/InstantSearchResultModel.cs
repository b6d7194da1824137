/*
 * Describes an instant search response: product, category, manufacturer and topic results plus a
 * search URL, with every list and the URL initialised empty so a model with no matches holds no
 * nulls.
 */
using System.Collections.Generic;

namespace Albelio.Plugin.Widgets.InstantSearch.Models.Public;

public class InstantSearchResultModel
{
    public List<ProductItem> Products { get; set; } = new();
    public List<CategoryItem> Categories { get; set; } = new();
    public List<ManufacturerItem> Manufacturers { get; set; } = new();
    /// <summary>
    /// Topic search results that match the query.
    /// </summary>
    public List<TopicItem> Topics { get; set; } = new();
    public string SearchUrl { get; set; } = "";

    /// <summary>
    /// Price is a string, not a number.
    /// </summary>
    public record ProductItem(int Id, string Name, string Url, string ImageUrl, string Price, string CategoryName);
    public record CategoryItem(int Id, string Name, string Url, int ProductCount, string ImageUrl);
    public record ManufacturerItem(int Id, string Name, string Url, string ImageUrl);
    public record TopicItem(int Id, string Title, string Url);
}
