/*
 * Holds the settings the instant search widget is rendered with: URLs, thresholds, alignment,
 * margins, display toggles and the scope categories.
 */
using System.Collections.Generic;

namespace Albelio.Plugin.Widgets.InstantSearch.Models.Public;

public class InstantSearchWidgetModel
{
    public string SearchEndpointUrl { get; set; } = "";
    public string SearchPageUrl { get; set; } = "";
    /// <summary>
    /// MinQueryLength and DebounceMs have no initialiser, so they are 0 unless set.
    /// </summary>
    public int MinQueryLength { get; set; }
    public int DebounceMs { get; set; }
    public InstantSearchAlignment Alignment { get; set; } = InstantSearchAlignment.Center;
    /// <summary>
    /// Margins default to 12 top and bottom, 0 left and right.
    /// </summary>
    public int MarginTop { get; set; } = 12;
    public int MarginRight { get; set; } = 0;
    public int MarginBottom { get; set; } = 12;
    public int MarginLeft { get; set; } = 0;
    public bool ShowCategoryScope { get; set; }
    public bool ShowThumbnails { get; set; }
    public bool ShowPrice { get; set; }
    public List<ScopeCategory> ScopeCategories { get; set; } = new();

    public record ScopeCategory(int Id, string Name);
}
