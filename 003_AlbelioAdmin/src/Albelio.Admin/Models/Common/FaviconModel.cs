/*
 * Carries the favicon URL for a view.
 */
using Albelio.Web.Framework.Mvc;
using System.Web;

namespace Albelio.Admin.Models.Common
{
    public class FaviconModel  : BaseAlbelioModel
    {
        public string FaviconUrl { get; set; }
    }
}
