/*
 * Carries the menu tree and its display options to the view; every property besides RootItems has
 * a twin in MegaMenuSettings with the same default, so change both together.
 */
using System.Collections.Generic;

namespace Albelio.Plugin.Widgets.MegaMenu.Models.Public
{
    public class MegaMenuModel
    {
        /// <summary>
        /// Top-level entries, each holding its own children, banner, extra link groups and featured
        /// products.
        /// </summary>
        public IList<MegaMenuItemModel> RootItems { get; set; } = new List<MegaMenuItemModel>();

        public bool HideStandardTopMenu { get; set; }
        public int RootPictureSize { get; set; } = 32;
        public int SubPictureSize { get; set; } = 48;
        public int FeaturedPictureSize { get; set; } = 96;

        /// <summary>
        /// Width in pixels, meant for the banner column when BannerPlacement is RightColumn.
        /// </summary>
        public int BannerColumnWidth { get; set; } = 260;
        public MegaMenuSectionPlacement ManufacturersPlacement { get; set; } = MegaMenuSectionPlacement.RightColumn;
        public MegaMenuSectionPlacement TopicsPlacement { get; set; } = MegaMenuSectionPlacement.RightColumn;
        public MegaMenuSectionPlacement BannerPlacement { get; set; } = MegaMenuSectionPlacement.RightColumn;
        public MegaMenuSectionPlacement FeaturedProductsPlacement { get; set; } = MegaMenuSectionPlacement.BottomRow;

        public string AccentColor { get; set; } = "#4ab2f1";
        public string NavLineColor { get; set; } = "#eee";
    }
}
