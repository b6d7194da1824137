/*
 * Carries the gateway's error text to the error view.
 */
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Payments.IxtaVel.Models
{
    public class ErrorModel : BaseAlbelioModel
    {
        public string Error { get; set; }
    }
}
