/*
 * Renders the plugin's fixed payment-information view at checkout. It passes no model and does no
 * other work.
 */
using Microsoft.AspNetCore.Mvc;
using Albelio.Web.Framework.Components;

namespace Albelio.Plugin.Payments.IPay.Components
{
    [ViewComponent(Name = "PaymentIPay")]
    public class PaymentIPayViewComponent : AlbelioViewComponent
    {
        public IViewComponentResult Invoke()
        {
            return View("~/Plugins/Payments.IPay/Views/PaymentInfo.cshtml");
        }
    }
}
