/*
 * Returns an anonymous options object whose external_filemanager_path is the Roxy_Fileman index
 * page, resolved by Url.Content against the app root.
 */
using Forms.Mvc.ActionFilters;
using System.Web.Mvc;

namespace Albelio.Admin
{
    public class TinyMCEPathOptions : AddOptionsToJSAttribute
    {
        protected override object CreateOptions()
        {
            var options = new { external_filemanager_path = Url.Content("~/Content/Roxy_Fileman/index.html") };
            return options;
        }
    }
}
