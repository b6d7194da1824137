/*
 * Renders the Swiss QR bill payment info view for checkout, from a fixed plugin path and without a
 * model, so no QR code appears here.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Payments.SwissQrBill.Components
{
    [ViewComponent(Name = "PaymentSwissQrBill")]
    public class PaymentSwissQrBillViewComponent : AlbelioViewComponent
    {
        public IViewComponentResult Invoke()
        {
            // Kein QR im Checkout! Nur Infotext.
            return View("~/Plugins/Payments.SwissQrBill/Views/PaymentInfo.cshtml");
        }
    }
}
