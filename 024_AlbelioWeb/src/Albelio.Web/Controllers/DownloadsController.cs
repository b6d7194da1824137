/*
 * Sends one fixed PDF from the theme content folder as a download.
 */
using System.IO;
using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    public class DownloadsController : Controller
    {
        public FileResult DownloadFile()
        {
            var filePath = "~/Themes/Velnono/Content/file/Velnono-brochure.pdf";
            // The force-download type and file name make the browser save the file rather than
            // show it.
            return File(Server.MapPath(filePath), "application/force-download", Path.GetFileName(filePath));
        }
    }
}
