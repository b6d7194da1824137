/*
 * Carries the plug-in's configuration page, with every setting paired with an _OverrideForStore
 * flag plus the license state. ActiveStoreScopeConfiguration names the store being edited, and
 * each flag marks whether that store keeps its own value of the setting. As a record, two
 * instances with the same property values compare equal.
 */
using Albelio.Web.Framework.Models;

namespace Albelio.Plugin.Widgets.CProductPDF.Models
{
    /// <summary>
    /// The configuration page: the settings, whether each overrides the all-stores value, and the license state
    /// </summary>
    public record ConfigurationModel : BaseAlbelioModel
    {
        /// <summary>
        /// The store id whose settings the page shows and saves.
        /// </summary>
        public int ActiveStoreScopeConfiguration { get; set; }

        /// <summary>
        /// License outcome shown on the page; LicenseError holds the reason text, as the ok and
        /// reason pair of the license service's ValidateAsync gives it.
        /// </summary>
        public bool LicenseIsValid { get; set; }

        public string LicenseError { get; set; }

        public string CurrentStoreUrl { get; set; }

        /// <summary>
        /// LogoId, SideImageId, PDFIconId, Picture4Id and Picture5Id are picture ids, not URLs; a
        /// URL has to be looked up from them, as the widget does for PDFIconId.
        /// </summary>
        public int LogoId { get; set; }
        public bool LogoId_OverrideForStore { get; set; }

        public string Text1 { get; set; }
        public bool Text1_OverrideForStore { get; set; }

        public string Link1 { get; set; }
        public bool Link1_OverrideForStore { get; set; }

        public string AltText1 { get; set; }
        public bool AltText1_OverrideForStore { get; set; }

        public string LogoPosition { get; set; }
        public bool LogoPosition_OverrideForStore { get; set; }

        /// <summary>
        /// An int, unlike LogoPosition, which is a string.
        /// </summary>
        public int LogoAdjustPosition { get; set; }
        public bool LogoAdjustPosition_OverrideForStore { get; set; }

        public string FooterBody1 { get; set; }
        public bool FooterBody1_OverrideForStore { get; set; }

        public string FooterBody2 { get; set; }
        public bool FooterBody2_OverrideForStore { get; set; }

        public string FooterBody3 { get; set; }
        public bool FooterBody3_OverrideForStore { get; set; }

        public string FooterBody4 { get; set; }
        public bool FooterBody4_OverrideForStore { get; set; }

        public int FooterMaxWidth { get; set; }
        public bool FooterMaxWidth_OverrideForStore { get; set; }

        /// <summary>
        /// ItemsOnPageOne and TopOffsetPageOne apply to the first page, while ItemsPerPage is a
        /// separate count.
        /// </summary>
        public int ItemsOnPageOne { get; set; }
        public bool ItemsOnPageOne_OverrideForStore { get; set; }

        public int TopOffsetPageOne { get; set; }
        public bool TopOffsetPageOne_OverrideForStore { get; set; }

        public int ItemsPerPage { get; set; }
        public bool ItemsPerPage_OverrideForStore { get; set; }

        public int SideImageId { get; set; }
        public bool SideImageId_OverrideForStore { get; set; }

        public string Text2 { get; set; }
        public bool Text2_OverrideForStore { get; set; }

        public string Link2 { get; set; }
        public bool Link2_OverrideForStore { get; set; }

        public string AltText2 { get; set; }
        public bool AltText2_OverrideForStore { get; set; }

        /// <summary>
        /// The widget view component reads PDFIconId, PDFIconWidth, AltText3 and Text3 from the
        /// stored settings for the product page link.
        /// </summary>
        public int PDFIconId { get; set; }
        public bool PDFIconId_OverrideForStore { get; set; }

        public int PDFIconWidth { get; set; }
        public bool PDFIconWidth_OverrideForStore { get; set; }

        public string Text3 { get; set; }
        public bool Text3_OverrideForStore { get; set; }

        public string Link3 { get; set; }
        public bool Link3_OverrideForStore { get; set; }

        public string AltText3 { get; set; }
        public bool AltText3_OverrideForStore { get; set; }

        public int Picture4Id { get; set; }
        public bool Picture4Id_OverrideForStore { get; set; }

        public string Text4 { get; set; }
        public bool Text4_OverrideForStore { get; set; }

        public string Link4 { get; set; }
        public bool Link4_OverrideForStore { get; set; }

        public string AltText4 { get; set; }
        public bool AltText4_OverrideForStore { get; set; }

        public int Picture5Id { get; set; }
        public bool Picture5Id_OverrideForStore { get; set; }

        public string Text5 { get; set; }
        public bool Text5_OverrideForStore { get; set; }

        public string Link5 { get; set; }
        public bool Link5_OverrideForStore { get; set; }

        public string AltText5 { get; set; }
        public bool AltText5_OverrideForStore { get; set; }

        /// <summary>
        /// Live and PurchaseCode are the settings the license service checks.
        /// </summary>
        public bool Live { get; set; }
        public bool Live_OverrideForStore { get; set; }

        public string PurchaseCode { get; set; }
        public bool PurchaseCode_OverrideForStore { get; set; }
    }
}
