/*
 * Renders the category page's PDF button, or nothing when no category id is passed. The widget
 * zone hands the component its data object, and the component reads that object's Id property by
 * reflection. It then loads CategoryPDFSettings for the current store and passes the view a tuple:
 * the GetPdf action URL, the post method, the field name and category id, the icon URL, the icon
 * width, the alt text and the text.
 */
using Albelio.Core;
using Albelio.Services.Configuration;
using Albelio.Services.Media;
using Albelio.Web.Framework.Components;
using Microsoft.AspNetCore.Mvc;

namespace Albelio.Plugin.Widgets.CategoryPDF.Components
{
    /// <summary>
    /// The category page's PDF button: the PDF icon of the settings (or its text) posting the category to GetPdf
    /// </summary>
    public class WidgetsCategoryPDFViewComponent : AlbelioViewComponent
    {
        private readonly ISettingService _settingService;
        private readonly IStoreContext _storeContext;
        private readonly IPictureService _pictureService;

        public WidgetsCategoryPDFViewComponent(ISettingService settingService, IStoreContext storeContext, IPictureService pictureService)
        {
            _settingService = settingService;
            _storeContext = storeContext;
            _pictureService = pictureService;
        }

        public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
        {
            // An Id that is missing, null, 0 or not an int (a long, for example) gives empty
            // content.
            if (additionalData?.GetType().GetProperty("Id")?.GetValue(additionalData) is not int categoryId || categoryId == 0)
                return Content(string.Empty);

            var settings = await _settingService.LoadSettingAsync<CategoryPDFSettings>((await _storeContext.GetCurrentStoreAsync()).Id);
            return View("~/Plugins/Widgets.CategoryPDF/Views/PublicInfo.cshtml", (Url.Action("GetPdf", "WidgetsCategoryPDF", new { area = "" }), "post", "categoryId", categoryId,
                await _pictureService.GetPictureUrlAsync(settings.PDFIconId, showDefaultPicture: false), settings.PDFIconWidth, settings.AltText3, settings.Text3));
        }
    }
}
