/*
 * Holds the instant search widget settings, which the configuration controller loads and saves per
 * store scope through the setting service. The property initializers give a new instance its
 * defaults.
 */
using Albelio.Core.Configuration;
using Albelio.Plugin.Widgets.InstantSearch;

namespace Albelio.Plugin.Widgets.InstantSearch;

public class InstantSearchSettings : ISettings
{
    // ── License ───────────────────────────────────────────────────────────────
    public string? PurchaseCode { get; set; }
    /// <summary>
    /// Only the configure action sets this to true, after it stores a trial key. It is not on the
    /// configuration model, so the POST action leaves it as loaded.
    /// </summary>
    public bool TrialIssued { get; set; }

    // ── Widget ────────────────────────────────────────────────────────────────
    public string WidgetZone { get; set; } = "header_middle";

    // ── Behaviour ─────────────────────────────────────────────────────────────
    public int MinQueryLength { get; set; } = 2;
    public int DebounceMs { get; set; } = 250;

    // ── Result limits ─────────────────────────────────────────────────────────
    public int MaxProducts { get; set; } = 6;
    public int MaxCategories { get; set; } = 4;
    public int MaxManufacturers { get; set; } = 3;
    public int MaxTopics { get; set; } = 2;

    // ── Search coverage ───────────────────────────────────────────────────────
    public bool SearchDescriptions { get; set; } = true;
    public bool SearchProductTags { get; set; } = true;
    public bool SearchManufacturers { get; set; } = true;
    public bool SearchTopics { get; set; } = true;

    // ── Display ───────────────────────────────────────────────────────────────
    public bool ShowCategoryScope { get; set; } = true;
    public bool ShowThumbnails { get; set; } = true;
    public int ThumbnailSize { get; set; } = 64;
    public bool ShowPrice { get; set; } = true;
    /// <summary>
    /// Center is the default; the controller converts it to and from its int value (1) for the
    /// dropdown.
    /// </summary>
    public InstantSearchAlignment Alignment { get; set; } = InstantSearchAlignment.Center;
    /// <summary>
    /// All four margins are plain ints, copied one to one between these settings and the
    /// configuration model.
    /// </summary>
    public int MarginTop { get; set; } = 12;
    public int MarginRight { get; set; } = 0;
    public int MarginBottom { get; set; } = 12;
    public int MarginLeft { get; set; } = 0;
}
