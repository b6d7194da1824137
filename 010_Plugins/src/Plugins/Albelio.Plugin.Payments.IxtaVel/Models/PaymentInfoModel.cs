/*
 * Empty model, because checkout collects no payment details.
 */
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Payments.IxtaVel.Models
{
    public class PaymentInfoModel : BaseAlbelioModel
    {
    }
}
