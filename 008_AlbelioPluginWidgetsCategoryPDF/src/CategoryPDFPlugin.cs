/*
 * Registers a store widget that renders WidgetsCategoryPDFViewComponent in the category-details
 * zone before subcategories, and sets up and tears down its data. Install maps the plugin's
 * sample-images folder, uploads two JPEG files as pictures, and stores their ids in a
 * CategoryPDFSettings record with the store location as their links. It then adds the admin locale
 * resources before calling the base install. Uninstall deletes the settings and the resources
 * under the Plugins.Widgets.CategoryPDF prefix before calling the base uninstall. The admin
 * configuration page is addressed by a URL built from the store location.
 */
using Microsoft.AspNetCore.Hosting;
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.CategoryPDF.Components;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Plugins;
using Albelio.Web.Framework.Infrastructure;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Albelio.Services.Common;

namespace Albelio.Plugin.Widgets.CategoryPDF
{
    /// <summary>
    /// Represents the CategoryPDF plugin
    /// </summary>
    public class CategoryPDFPlugin : BasePlugin, IWidgetPlugin
    {
        #region Fields

        /// <summary>
        /// _pictureService and _fileProvider are used only by InstallAsync; _webHelper is used by
        /// the configuration URL and for the default links written at install.
        /// </summary>
        private readonly ILocalizationService _localizationService;
        private readonly IPictureService _pictureService;
        private readonly ISettingService _settingService;
        private readonly IWebHelper _webHelper;
        private readonly IAlbelioFileProvider _fileProvider;

        #endregion

        #region Ctor

        public CategoryPDFPlugin(ILocalizationService localizationService,
            IPictureService pictureService,
            ISettingService settingService,
            IWebHelper webHelper,
            IAlbelioFileProvider fileProvider)
        {
            _localizationService = localizationService;
            _pictureService = pictureService;
            _settingService = settingService;
            _webHelper = webHelper;
            _fileProvider = fileProvider;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets widget zones where this widget should be rendered
        /// </summary>
        /// <returns>
        /// A task that represents the asynchronous operation
        /// The task result contains the widget zones
        /// </returns>
        public Task<IList<string>> GetWidgetZonesAsync()
        {
            // The zone list is fixed, so it is wrapped in a completed task instead of doing any
            // asynchronous work.
            return Task.FromResult<IList<string>>(new List<string> { PublicWidgetZones.CategoryDetailsBeforeSubcategories });
        }

        public override string GetConfigurationPageUrl()
        {
            // The Admin path is appended as-is to whatever the store location returns, so the
            // result is an absolute URL under that store.
            return $"{_webHelper.GetStoreLocation()}Admin/WidgetsCategoryPDF/Configure";
        }

        public Type GetWidgetViewComponent(string widgetZone)
        {
            // widgetZone is not inspected, so the same component type is returned for any zone the
            // host asks about.
            return typeof(WidgetsCategoryPDFViewComponent);
        }

        /// <summary>
        /// Install plugin
        /// </summary>
        /// <returns>A task that represents the asynchronous operation</returns>
        public override async Task InstallAsync()
        {
            // MapPath turns the app-relative plugin path into a physical folder, and Combine then
            // joins each file name to it.
            var sampleImagesPath = _fileProvider.MapPath("~/Plugins/Widgets.CategoryPDF/Content/categorypdf/sample-images/");

            // Each picture is read from disk and inserted before its Id is taken, so the settings
            // hold picture record ids rather than file paths. If a read or an insert throws, the
            // exception leaves InstallAsync before SaveSettingAsync runs. Properties not set here
            // keep their defaults: 0 for ints, null for strings and false for Live, so the license
            // check reports Live=false until an admin turns it on.
            var settings = new CategoryPDFSettings
            {
				LogoId = (await _pictureService.InsertPictureAsync(await _fileProvider.ReadAllBytesAsync(_fileProvider.Combine(sampleImagesPath, "banner1.jpg")), MimeTypes.ImagePJpeg, "banner_1")).Id,
                Text1 = "",
                Link1 = _webHelper.GetStoreLocation(false),
				SideImageId = (await _pictureService.InsertPictureAsync(await _fileProvider.ReadAllBytesAsync(_fileProvider.Combine(sampleImagesPath, "banner2.jpg")), MimeTypes.ImagePJpeg, "banner_2")).Id,
				Text2 = "",
                Link2 = _webHelper.GetStoreLocation(false)
            };

            // Must run after both picture inserts, because the ids it stores come from those
            // calls.
            await _settingService.SaveSettingAsync(settings);

            //locales
            await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
            {
                ["Plugins.Widgets.CategoryPDF.Logo"] = "Logo",
                ["Plugins.Widgets.CategoryPDF.Logo.Hint"] = "Upload Logo.",
                ["Plugins.Widgets.CategoryPDF.LogoPosition"] = "Logo Position",
                ["Plugins.Widgets.CategoryPDF.LogoAdjustPosition"] = "Logo Adjust Position",
                ["Plugins.Widgets.CategoryPDF.Footer"] = "Footer",
                ["Plugins.Widgets.CategoryPDF.Items"] = "Items",
				["Plugins.Widgets.CategoryPDF.ItemsOnPageOne"] = "Items on page one",
				["Plugins.Widgets.CategoryPDF.TopOffsetPageOne"] = "Top Offset for Items on page one",				
				["Plugins.Widgets.CategoryPDF.ItemsPerPage"] = "Items per page",				
				["Plugins.Widgets.CategoryPDF.SideImage"] = "Side Image",
				["Plugins.Widgets.CategoryPDF.FooterColumns1"] = "Footer Columns 1",
				["Plugins.Widgets.CategoryPDF.FooterColumns2"] = "Footer Columns 2",
				["Plugins.Widgets.CategoryPDF.FooterColumns3"] = "Footer Columns 3",
				["Plugins.Widgets.CategoryPDF.FooterColumns4"] = "Footer Columns 4",
				["Plugins.Widgets.CategoryPDF.FooterMaxWidth"] = "Footer Max Width",
				["Plugins.Widgets.CategoryPDF.PDFIcon"] = "PDF Icon",
				["Plugins.Widgets.CategoryPDF.PDFIconWidth"] = "PDF Icon Width",
				
                ["Plugins.Widgets.CategoryPDF.Picture3"] = "Picture 3",
                ["Plugins.Widgets.CategoryPDF.Picture4"] = "Picture 4",
				["Plugins.Widgets.CategoryPDF.Picture5"] = "Picture 5",
                ["Plugins.Widgets.CategoryPDF.Picture"] = "Picture",
                ["Plugins.Widgets.CategoryPDF.Picture.Hint"] = "Upload picture.",
                ["Plugins.Widgets.CategoryPDF.Text"] = "Comment",
                ["Plugins.Widgets.CategoryPDF.Text.Hint"] = "Enter comment for picture. Leave empty if you don't want to display any text.",
                ["Plugins.Widgets.CategoryPDF.Link"] = "URL",
                ["Plugins.Widgets.CategoryPDF.Link.Hint"] = "Enter URL. Leave empty if you don't want this picture to be clickable.",
				["Plugins.Widgets.CategoryPDF.AltText"] = "Image alternate text",
				["Plugins.Widgets.CategoryPDF.AltText.Hint"] = "Enter alternate text that will be added to image.",
				
				["Plugins.Payments.CategoryPDF.Fields.Live"] = "Go Live -> you need a Purchase Code (http://shop.obrolin.ch)",
                ["Plugins.Payments.CategoryPDF.Fields.Live.hint"] = "Go Live -> you need a Purchase Code (http://shop.obrolin.ch)",

                ["Plugins.Payments.CategoryPDF.Fields.ShopUrl"] = "Shop URL",
                ["Plugins.Payments.CategoryPDF.Fields.ShopUrl.hint"] = "The Base of your Shop URL example: https://...",

                ["Plugins.Payments.CategoryPDF.Fields.PurchaseCode"] = "Purchase Code (http://shop.obrolin.ch)",
                ["Plugins.Payments.CategoryPDF.Fields.PurchaseCode.hint"] = "Purchase Code (http://shop.obrolin.ch)"

            });

            // Runs last, after the settings and resources are written, so a failure in any earlier
            // step stops before the base install.
            await base.InstallAsync();
        }

        /// <summary>
        /// Uninstall plugin
        /// </summary>
        /// <returns>A task that represents the asynchronous operation</returns>
        public override async Task UninstallAsync()
        {
            //settings
            await _settingService.DeleteSettingAsync<CategoryPDFSettings>();

            //locales
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Widgets.CategoryPDF");

            // Runs after the plugin's settings and resources are deleted.
            await base.UninstallAsync();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether to hide this plugin on the widget list page in the admin area
        /// </summary>
        public bool HideInWidgetList => false;

        #endregion
    }
}
