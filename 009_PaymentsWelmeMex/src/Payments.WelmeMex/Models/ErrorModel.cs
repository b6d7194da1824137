/*
 * Holds the gateway's response message for the error view that Return shows.
 */
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Payments.WelmeMex.Models
{
    public class ErrorModel : BaseAlbelioModel
    {
        public string Error { get; set; }
    }
}
