using Albelio.Web.Framework.Mvc;
using System.Web;

namespace Albelio.Web.Models.Fenmetor
{
    public class MenuSideMobile : BaseAlbelioModel
    {
        /// <summary>
        /// IsAuthenticated defaults to false and Greeting to null until set.
        /// </summary>
        public bool IsAuthenticated { get; set; }
        public string Greeting { get; set; }
    }
}
