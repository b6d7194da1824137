/*
 * Holds the widget's stored configuration. It covers five picture slots, each with an id, text,
 * link and alt text; logo placement; four footer bodies; and the PDF page-layout numbers. It also
 * holds the Live flag and purchase code that the license service checks.
 */
using Albelio.Core.Configuration;

namespace Albelio.Plugin.Widgets.CProductPDF
{
    public class CProductPDFSettings : ISettings
    {
        public int LogoId { get; set; }
        public string Text1 { get; set; }
        public string Link1 { get; set; }
        public string AltText1 { get; set; }

        public string LogoPosition { get; set; }
        public int LogoAdjustPosition { get; set; }

        public string FooterBody1 { get; set; }
        public string FooterBody2 { get; set; }
        public string FooterBody3 { get; set; }
        public string FooterBody4 { get; set; }

        public int FooterMaxWidth { get; set; }

        /// <summary>
        /// ItemsOnPageOne and TopOffsetPageOne apply to the first page only, while ItemsPerPage
        /// applies to the rest. Install leaves all three at 0.
        /// </summary>
        public int ItemsOnPageOne { get; set; }
        public int TopOffsetPageOne { get; set; }
        public int ItemsPerPage { get; set; }

        public int SideImageId { get; set; }
        public string Text2 { get; set; }
        public string Link2 { get; set; }
        public string AltText2 { get; set; }

        public int PDFIconId { get; set; }
        public int PDFIconWidth { get; set; }
        public string Text3 { get; set; }
        public string Link3 { get; set; }
        public string AltText3 { get; set; }

        public int Picture4Id { get; set; }
        public string Text4 { get; set; }
        public string Link4 { get; set; }
        public string AltText4 { get; set; }

        public int Picture5Id { get; set; }
        public string Text5 { get; set; }
        public string Link5 { get; set; }
        public string AltText5 { get; set; }

        /// <summary>
        /// CProductPDFLicenseService.ValidateAsync reads both of these. With Live false it returns
        /// before PurchaseCode is looked at.
        /// </summary>
        public bool Live { get; set; }
        public string PurchaseCode { get; set; }

    }
}
