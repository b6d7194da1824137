/*
 * Serves a user-import page and accepts a posted Excel upload, handing its stream to the import
 * manager and replying with plain text.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Albelio.Services.ExportImport;

namespace Albelio.Web.Controllers
{
    public class FenmetorController:Controller
    {
        private readonly IImportManager _importManager;

        public FenmetorController(IImportManager importManager)
        {
            _importManager = importManager;
        }
        public ActionResult ImportUser()
        {
            return View();
        }
        [HttpPost]
        [Authorize]
        public ActionResult ImportUser(FormCollection frm)
        {
            try
            {
                var excelFile = Request.Files["importexcelfile"];
                // A missing "importexcelfile" field and a zero-length upload both skip the import
                // and return the empty message.
                if (excelFile != null && excelFile.ContentLength > 0)
                {
                    _importManager.ImportUserFromXlsx(excelFile.InputStream);
                }
                else
                {
                    return Content("Excel is empty");
                }

                return Content("Done");
            }
            catch (Exception e)
            {
                // Any exception from the import comes back to the caller as response text,
                // including its type, message and stack trace.
                return Content(e.ToString());
            }
        }
    }
}
