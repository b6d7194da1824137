/*
 * Shows the Quick View button on a product card. It reads the Id of the object the zone passes,
 * and for a non-zero id it loads QuickViewSettings for the current store and hands the view the id
 * and the button text.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Plugin.Widgets.QuickView.Models;
using Albelio.Services.Configuration;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Widgets.QuickView.Components;

/// <summary>
/// The Quick View button of a product card (the product box zone passes the product's overview model)
/// </summary>
[ViewComponent(Name = "QuickViewButton")]
public class QuickViewButtonViewComponent : AlbelioViewComponent
{
    private readonly ISettingService _settingService;
    private readonly IStoreContext _storeContext;

    public QuickViewButtonViewComponent(ISettingService settingService, IStoreContext storeContext)
    {
        _settingService = settingService;
        _storeContext = storeContext;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        // Reflection lets any object with an Id property work here. A missing property, a null, or
        // a value that is not an int (a long, for example) becomes 0.
        var productId = additionalData?.GetType().GetProperty("Id")?.GetValue(additionalData) as int? ?? 0;
        if (productId == 0)
            return Content(string.Empty);

        var store = await _storeContext.GetCurrentStoreAsync();
        var settings = await _settingService.LoadSettingAsync<QuickViewSettings>(store.Id);

        return View("~/Plugins/Widgets.QuickView/Views/QuickViewButton.cshtml", new QuickViewButtonModel
        {
            ProductId = productId,
            ButtonText = settings.ButtonText
        });
    }
}
