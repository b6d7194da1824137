/*
 * Converts the per-category override list to and from JSON with case-insensitive property
 * matching. Deserialize never returns null: blank input, a JSON null or invalid JSON all give an
 * empty list. Serialize writes a null argument as an empty array.
 */
using System.Text.Json;
using Albelio.Plugin.Widgets.MegaMenu.Domain;

namespace Albelio.Plugin.Widgets.MegaMenu.Services;

/// <summary>
/// Serialization helper for the per-category override JSON blob stored in plugin settings.
/// </summary>
public class MegaMenuOverrideStore
{
    private static readonly JsonSerializerOptions _jsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        WriteIndented = false
    };

    public static IList<MegaMenuCategoryOverride> Deserialize(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return new List<MegaMenuCategoryOverride>();

        try
        {
            return JsonSerializer.Deserialize<List<MegaMenuCategoryOverride>>(json, _jsonOptions)
                   ?? new List<MegaMenuCategoryOverride>();
        }
        catch
        {
            // Any parse error is swallowed, so a corrupt setting disables overrides instead of
            // failing the menu.
            return new List<MegaMenuCategoryOverride>();
        }
    }

    public static string Serialize(IEnumerable<MegaMenuCategoryOverride> overrides) =>
        JsonSerializer.Serialize(overrides ?? Array.Empty<MegaMenuCategoryOverride>(), _jsonOptions);
}
