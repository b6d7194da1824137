/*
 * Offers downloads from the theme's Content/file folder and its subfolders, lists the TTQTCT
 * subfolder for a partial view, and serves a file inline as PDF. The two download actions build an
 * app-relative path from the query values and pass it through MapContentPath, which resolves it
 * and rejects anything outside the folder with a 404. ViewFile works differently and keeps only
 * the bare file name.
 */
using Albelio.Admin.Models.UploadedFile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    public class TTQTCTProcessController : Controller
    {
        // GET: TTQTCTProcess
        public ActionResult Index()
        {
            return View();
        }
        public FileResult DownloadFile(string fileName)
        {
            try
            {
                string filePath = @"~/Themes/Velnono/Content/file/" + fileName;
                return File(MapContentPath(filePath), "application/force-download", System.IO.Path.GetFileName(filePath));
            }
            catch (Exception)
            {
                throw;
            }
        }
        public FileResult DownloadTC(string fileName, string folder)
        {
            try
            {
                // folder and fileName are joined as given; MapContentPath decides whether the
                // result may be served.
                string filePath = @"~/Themes/Velnono/Content/file/" + folder + "/" + fileName;
                return File(MapContentPath(filePath), "application/force-download", System.IO.Path.GetFileName(filePath));
            }
            catch (Exception)
            {
                throw;
            }
        }
        private string MapContentPath(string filePath)
        {
            // The root is normalized to end with exactly one separator, so a sibling folder such
            // as "file2" cannot pass the prefix test meant for "file".
            var root = Path.GetFullPath(Server.MapPath("~/Themes/Velnono/Content/file/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Server.MapPath(filePath));
            // GetFullPath has already collapsed ".." segments, so a fileName like
            // "../../Web.config" resolves outside root and gets a 404; the comparison ignores
            // case.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new HttpException(404, "Not found");
            return full;
        }
        [ChildActionOnly]
        public ActionResult TTQTCT()
        {
            var lstModel = new List<UploadFileModel>();
            // Only the top level of TTQTCT is listed. Size is the byte count from FileInfo.Length,
            // and Path is app-relative for use in views.
            var list = Directory.GetFiles(Server.MapPath("~/Themes/Velnono/Content/file/TTQTCT"));
            foreach (var item in list)
            {
                var fileInfo = new FileInfo(item);
                var model = new UploadFileModel();
                model.Name = Path.GetFileName(item);
                model.Size = fileInfo.Length;
                model.Path = "~/Themes/Velnono/Content/file/TTQTCT/" + System.IO.Path.GetFileName(item);
                lstModel.Add(model);
            }
            return PartialView(lstModel);
        }
        public FileResult ViewFile(string fileName)
        {
            try
            {
                var filePath = System.IO.Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), System.IO.Path.GetFileName(fileName));
                var fileBytes = System.IO.File.ReadAllBytes(filePath);
                return File(fileBytes, "application/pdf");
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
