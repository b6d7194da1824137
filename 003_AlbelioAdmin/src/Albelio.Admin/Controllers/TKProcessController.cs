/*
 * Serves files from the theme's Content/file folder, either as a forced download or inline as a
 * PDF. Both actions strip any directory part from the requested name, so only files lying directly
 * in that folder can be reached.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    public class TKProcessController : Controller
    {
        // GET: TKProcess
        public ActionResult Index()
        {
            return View();
        }
        public FileResult DownloadFile(string fileName)
        {
            try
            {
                // GetFileName keeps only the last segment, so "docs/a.pdf" becomes "a.pdf" and any
                // subfolder or parent segments are dropped.
                var filePath = System.IO.Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), System.IO.Path.GetFileName(fileName));
                return File(filePath, "application/force-download", System.IO.Path.GetFileName(filePath));
            }
            catch (Exception)
            {
                throw;
            }
        }

        public FileResult ViewFile(string fileName)
        {
            try
            {
                var filePath = System.IO.Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), System.IO.Path.GetFileName(fileName));
                var fileBytes = System.IO.File.ReadAllBytes(filePath);
                // The response is labelled application/pdf whatever the file's real type.
                return File(fileBytes, "application/pdf");
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
