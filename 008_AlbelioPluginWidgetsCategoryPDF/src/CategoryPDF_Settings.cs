using Albelio.Core.Configuration;

namespace Albelio.Plugin.Widgets.CategoryPDF
{
    /// <summary>
    /// Represents plugin settings
    /// </summary>
    public class CategoryPDFSettings : ISettings
    {
        /// <summary>
        /// Gets or sets logo picture identifier
        /// </summary>
        public int LogoId { get; set; }
        /// <summary>
        /// Gets or sets text location 1
        /// </summary>
        public string Text1 { get; set; }
        /// <summary>
        /// Gets or sets URL location 1
        /// </summary>
        public string Link1 { get; set; }
		/// <summary>
		/// Gets or sets AltText
		/// </summary>
		public string AltText1 { get; set; }
		/// <summary>
		/// Gets or sets Logo Position
		/// </summary>
		public string LogoPosition { get; set; }
		/// <summary>
		/// Gets or sets Logo Adjust Position
		/// </summary>
		public int LogoAdjustPosition { get; set; }
		/// <summary>
        /// Gets or sets text Footer 1
        /// </summary>
        public string FooterBody1 { get; set; }
		/// <summary>
		/// Gets or sets text Footer 2
		/// </summary>
		public string FooterBody2 { get; set; }
		/// <summary>
		/// Gets or sets text Footer 3
		/// </summary>
		public string FooterBody3 { get; set; }
		/// <summary>
		/// Gets or sets text Footer 4
		/// </summary>
		public string FooterBody4 { get; set; }
		/// <summary>
		/// Gets or sets Footer Max Width
		/// </summary>
		public int FooterMaxWidth { get; set; }
		/// <summary>
		/// Gets or sets Items on page one
		/// </summary>
		public int ItemsOnPageOne { get; set; }
		/// <summary>
		/// Gets or sets Top Offset for Items on page one
		/// </summary>
		public int TopOffsetPageOne { get; set; }
		/// <summary>
		/// Gets or sets Items per Page
		/// </summary>
		public int ItemsPerPage { get; set; }
		/// <summary>
        /// Gets or sets side image identifier
        /// </summary>
        public int SideImageId { get; set; }
  
        /// <summary>
        /// Gets or sets text location 2
        /// </summary>
        public string Text2 { get; set; }
        /// <summary>
        /// Gets or sets URL location 2
        /// </summary>
        public string Link2 { get; set; }
		/// <summary>
		/// Gets or sets AltText
		/// </summary>
		public string AltText2 { get; set; }
		/// <summary>
		/// Gets or sets PDF Icon
		/// </summary>
		public int PDFIconId { get; set; }
		/// <summary>
		/// Gets or sets PDF Icon Width
		/// </summary>
		public int PDFIconWidth { get; set; }
				
        /// <summary>
        /// Gets or sets text extra picture 3
        /// </summary>
        public string Text3 { get; set; }
        /// <summary>
        /// Gets or sets URL extra picture 3
        /// </summary>
        public string Link3 { get; set; }
		/// <summary>
		/// Gets or sets AltText
		/// </summary>
		public string AltText3 { get; set; }
		/// <summary>
		/// Gets or sets extra picture 4
		/// </summary>
		public int Picture4Id { get; set; }
        /// <summary>
        /// Gets or sets text extra picture 4
        /// </summary>
        public string Text4 { get; set; }
        /// <summary>
        /// Gets or sets URL extra picture 4
        /// </summary>
        public string Link4 { get; set; }
		/// <summary>
		/// Gets or sets AltText
		/// </summary>
		public string AltText4 { get; set; }
    	/// <summary>
		/// Gets or sets extra picture 5
		/// </summary>
		public int Picture5Id { get; set; }
        /// <summary>
        /// Gets or sets text extra picture 5
        /// </summary>
        public string Text5 { get; set; }
        /// <summary>
        /// Gets or sets URL extra picture 5
        /// </summary>
        public string Link5 { get; set; }
		/// <summary>
		/// Gets or sets AltText
		/// </summary>
		public string AltText5 { get; set; }

        /// <summary>
        /// ValidateAsync reports unlicensed with "Live=false" whenever this is false, before the
        /// purchase code is even read. Install never sets it, so it starts false.
        /// </summary>
        public bool Live { get; set; }

        /// <summary>
        /// Holds the signed license as two base64 segments joined by a dot: the payload, then its
        /// RSA SHA-256 signature. It is trimmed before use, and a null or blank value reports
        /// "PurchaseCode missing". It is loaded for the active store scope.
        /// </summary>
        public string PurchaseCode { get; set; }
    }
}
