/*
 * Renders the product page's PDF link widget. InvokeAsync reads an int Id property from
 * additionalData by reflection and loads the plug-in settings for the current store. It passes the
 * view a tuple of the GetPdf action URL, the method "get", the query parameter name "pid", the
 * product id, the icon URL and width, and the AltText3 and Text3 settings.
 */
using Albelio.Core;
using Albelio.Services.Configuration;
using Albelio.Services.Media;
using Albelio.Web.Framework.Components;
using Microsoft.AspNetCore.Mvc;

namespace Albelio.Plugin.Widgets.CProductPDF.Components
{
    /// <summary>
    /// The product page's PDF link: the PDF icon of the settings (or its text) opening GetPdf for the product
    /// </summary>
    public class WidgetsCProductPDFViewComponent : AlbelioViewComponent
    {
        private readonly ISettingService _settingService;
        private readonly IStoreContext _storeContext;
        private readonly IPictureService _pictureService;

        public WidgetsCProductPDFViewComponent(ISettingService settingService, IStoreContext storeContext, IPictureService pictureService)
        {
            _settingService = settingService;
            _storeContext = storeContext;
            _pictureService = pictureService;
        }

        public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
        {
            // A null additionalData, one without an int Id property, or an Id of 0 yields empty
            // content, so no link is rendered.
            if (additionalData?.GetType().GetProperty("Id")?.GetValue(additionalData) is not int productId || productId == 0)
                return Content(string.Empty);

            var settings = await _settingService.LoadSettingAsync<CProductPDFSettings>((await _storeContext.GetCurrentStoreAsync()).Id);
            return View("~/Plugins/Widgets.CProductPDF/Views/PublicInfo.cshtml", (Url.Action("GetPdf", "WidgetsCProductPDF", new { area = "" }), "get", "pid", productId,
                await _pictureService.GetPictureUrlAsync(settings.PDFIconId, showDefaultPicture: false), settings.PDFIconWidth, settings.AltText3, settings.Text3));
        }
    }
}
