namespace Albelio.Plugin.Widgets.MegaMenu;

/// <summary>
/// Represents where the predefined taxonomy link group (categories, manufacturers, ...) is rendered inside the panel.
/// </summary>
public enum MegaMenuSectionPlacement
{
    /// <summary>
    /// Column to the right of the custom menu item panels.
    /// </summary>
    RightColumn = 0,

    /// <summary>
    /// Full-width band below the custom columns (legacy layout).
    /// </summary>
    BottomRow = 1,

    /// <summary>
    /// Not rendered.
    /// </summary>
    Hidden = 2,

    /// <summary>
    /// Full-width bottom band, first column (left third).
    /// </summary>
    BottomLeft = 3,

    /// <summary>
    /// Full-width bottom band, center column (middle third).
    /// </summary>
    BottomCenter = 4,

    /// <summary>
    /// Full-width bottom band, last column (right third).
    /// </summary>
    BottomRight = 5
}
