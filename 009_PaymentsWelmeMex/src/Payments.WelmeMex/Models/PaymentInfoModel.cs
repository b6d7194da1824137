/*
 * Empty model that PaymentInfo passes to its view, since nothing is collected before the redirect.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Payments.WelmeMex.Models
{
    public class PaymentInfoModel : BaseAlbelioModel
    {

    }
}
