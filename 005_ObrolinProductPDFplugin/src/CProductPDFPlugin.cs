/*
 * Registers a widget plugin that shows one view component in the product-details overview bottom
 * zone and points the admin to a configuration page. Install reads two bundled JPEG sample images,
 * stores them as pictures, and saves their ids with the store location into a new settings object.
 * It then adds the English locale strings and calls the base install last. Uninstall removes the
 * settings and the widget-prefixed locale resources before the base uninstall. The class keeps no
 * mutable state beyond its injected services.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.CProductPDF.Services;
using Albelio.Services.Cms;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Plugins;
using Albelio.Web.Framework.Infrastructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Albelio.Plugin.Widgets.CProductPDF
{
    public class CProductPDFPlugin : BasePlugin, IWidgetPlugin
    {
        private readonly ILocalizationService _localizationService;
        private readonly IPictureService _pictureService;
        private readonly ISettingService _settingService;
        private readonly IWebHelper _webHelper;
        private readonly IAlbelioFileProvider _fileProvider;

        public CProductPDFPlugin(
            ILocalizationService localizationService,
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

        /// <summary>
        /// No separator is inserted here, so the admin route is joined directly onto whatever
        /// GetStoreLocation returns.
        /// </summary>
        public override string GetConfigurationPageUrl() => _webHelper.GetStoreLocation() + "Admin/WidgetsCProductPDF/Configure";

        /// <summary>
        /// The widgetZone argument is ignored: the same view component type is returned for every
        /// zone.
        /// </summary>
        public Type GetWidgetViewComponent(string widgetZone) => typeof(Components.WidgetsCProductPDFViewComponent);

        public override async Task InstallAsync()
        {
            // MapPath turns the app-relative folder into a physical path. Both sample files are
            // read from it and inserted as pictures inside the object initializer below.
            var sampleImagesPath = _fileProvider.MapPath("~/Plugins/Widgets.CProductPDF/Content/productpdf/sample-images/");

            // Each picture is inserted first so its Id can be assigned inline. If reading or
            // inserting either image throws, SaveSettingAsync is never reached. Properties not set
            // here keep their defaults: 0 for ints, null for strings and false for Live. The
            // plugin therefore starts unlicensed until an admin turns Live on.
            var settings = new CProductPDFSettings
            {
                LogoId = (await _pictureService.InsertPictureAsync(await _fileProvider.ReadAllBytesAsync(_fileProvider.Combine(sampleImagesPath, "banner1.jpg")), MimeTypes.ImagePJpeg, "banner_1")).Id,
                Text1 = "",
                Link1 = _webHelper.GetStoreLocation(false),
                SideImageId = (await _pictureService.InsertPictureAsync(await _fileProvider.ReadAllBytesAsync(_fileProvider.Combine(sampleImagesPath, "banner2.jpg")), MimeTypes.ImagePJpeg, "banner_2")).Id,
                Text2 = "",
                Link2 = _webHelper.GetStoreLocation(false)
            };
            // Settings are saved before the locale resources, so a failure while adding resources
            // still leaves the settings stored.
            await _settingService.SaveSettingAsync(settings);

            // Two groups of keys are added: the widget labels and hints under the Plugins.Widgets
            // prefix, and the Live, ShopUrl and PurchaseCode field labels under a Plugins.Payments
            // prefix.
            await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
            {
                ["Plugins.Widgets.CProductPDF.Logo"] = "Logo",
                ["Plugins.Widgets.CProductPDF.Logo.Hint"] = "Upload Logo.",
                ["Plugins.Widgets.CProductPDF.LogoPosition"] = "Logo Position",
                ["Plugins.Widgets.CProductPDF.LogoAdjustPosition"] = "Logo Adjust Position",
                ["Plugins.Widgets.CProductPDF.Footer"] = "Footer",
                ["Plugins.Widgets.CProductPDF.Items"] = "Items",
                ["Plugins.Widgets.CProductPDF.ItemsOnPageOne"] = "Items on page one",
                ["Plugins.Widgets.CProductPDF.TopOffsetPageOne"] = "Top Offset for Items on page one",
                ["Plugins.Widgets.CProductPDF.ItemsPerPage"] = "Items per page",
                ["Plugins.Widgets.CProductPDF.SideImage"] = "Side Image",
                ["Plugins.Widgets.CProductPDF.FooterColumns1"] = "Footer Columns 1",
                ["Plugins.Widgets.CProductPDF.FooterColumns2"] = "Footer Columns 2",
                ["Plugins.Widgets.CProductPDF.FooterColumns3"] = "Footer Columns 3",
                ["Plugins.Widgets.CProductPDF.FooterColumns4"] = "Footer Columns 4",
                ["Plugins.Widgets.CProductPDF.Picture3"] = "Picture 3",
                ["Plugins.Widgets.CProductPDF.Picture4"] = "Picture 4",
                ["Plugins.Widgets.CProductPDF.Picture5"] = "Picture 5",
                ["Plugins.Widgets.CProductPDF.Picture"] = "Picture",
                ["Plugins.Widgets.CProductPDF.FooterMaxWidth"] = "Footer Max Width",
                ["Plugins.Widgets.CProductPDF.PDFIcon"] = "PDF Icon",
                ["Plugins.Widgets.CProductPDF.PDFIconWidth"] = "PDF Icon Width",
                ["Plugins.Widgets.CProductPDF.Picture.Hint"] = "Upload picture.",
                ["Plugins.Widgets.CProductPDF.Text"] = "Comment",
                ["Plugins.Widgets.CProductPDF.Text.Hint"] = "Enter comment for picture. Leave empty if you don't want to display any text.",
                ["Plugins.Widgets.CProductPDF.Link"] = "URL",
                ["Plugins.Widgets.CProductPDF.Link.Hint"] = "Enter URL. Leave empty if you don't want this picture to be clickable.",
                ["Plugins.Widgets.CProductPDF.AltText"] = "Image alternate text",
                ["Plugins.Widgets.CProductPDF.AltText.Hint"] = "Enter alternate text that will be added to image.",

                ["Plugins.Payments.CProductPDF.Fields.Live"] = "Go Live -> you need a Purchase Code (http://shop.obrolin.ch)",
                ["Plugins.Payments.CProductPDF.Fields.Live.hint"] = "Go Live -> you need a Purchase Code (http://shop.obrolin.ch)",
                ["Plugins.Payments.CProductPDF.Fields.ShopUrl"] = "Shop URL",
                ["Plugins.Payments.CProductPDF.Fields.ShopUrl.hint"] = "The Base of your Shop URL example: https://...",
                ["Plugins.Payments.CProductPDF.Fields.PurchaseCode"] = "Purchase Code (http://shop.obrolin.ch)",
                ["Plugins.Payments.CProductPDF.Fields.PurchaseCode.hint"] = "Purchase Code (http://shop.obrolin.ch)",

            });

            // The base install runs only after settings and resources exist.
            await base.InstallAsync();
        }


        public override async Task UninstallAsync()
        {
            // Settings are removed first, then the resources, then the base uninstall runs.
            await _settingService.DeleteSettingAsync<CProductPDFSettings>();
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Widgets.CProductPDF");

            await base.UninstallAsync();
        }

        /// <summary>
        /// Returning false keeps the widget visible in the admin widget list.
        /// </summary>
        public bool HideInWidgetList => false;

        public Task<IList<string>> GetWidgetZonesAsync()
        {

            // Only one zone is registered. Nothing is awaited, so an already completed task is
            // returned.
            return Task.FromResult<IList<string>>(new List<string> { PublicWidgetZones.ProductDetailsOverviewBottom });

        }
    }
}
