/*
 * Position of a mega menu section, used by four placement settings.
 */
namespace Albelio.Plugin.Widgets.MegaMenu.Models.Public
{
    public enum MegaMenuSectionPlacement
    {
        RightColumn = 0,
        LeftColumn = 1,
        BottomRow = 2,
        Hidden = 3
    }
}
