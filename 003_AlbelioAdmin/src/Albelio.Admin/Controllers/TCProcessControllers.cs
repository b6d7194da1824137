/*
 * Lists and serves documents kept under the theme's Content/file folder. Each of the four child
 * actions reads one subfolder and hands the name, size and virtual path of each of its files to a
 * partial view. DownloadTC and DownloadFile resolve a relative path through GetContentFilePath and
 * return the file as an attachment, while ViewFile returns a file from the top folder as PDF
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Models;
using Albelio.Web.Framework.Security;
using Albelio.Admin.Models.UploadedFile;
using System.IO;

namespace Albelio.Admin.Controllers
{
    public class TCProcessController : Controller
    {
        // GET: TCProcess
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// This is a child-only action, so it renders inside another view and cannot be requested
        /// by URL on its own. QLKCT12, 13 and 14 repeat it for their own subfolders.
        /// </summary>
        [ChildActionOnly]
        public ActionResult QLKCT11()
        {
            var files = new List<UploadFileModel>();
            var viewsPath = Server.MapPath("~/Themes/Velnono/Content/file/QLKCT11");
            // Directory.GetFiles returns only the files directly in the folder, and it throws if
            // the folder does not exist.
            var dirInfo = Directory.GetFiles(viewsPath);

            foreach (var item in dirInfo)
            {
                FileInfo fileInfo = new FileInfo(item);
                var file = new UploadFileModel { Name = Path.GetFileName(item) };
                file.Size = fileInfo.Length;
                file.Path = "~/Themes/Velnono/Content/file/QLKCT11/" + Path.GetFileName(item);
                files.Add(file);
            }
            return PartialView(files);
        }

        [ChildActionOnly]
        public ActionResult QLKCT12()
        {
            var files = new List<UploadFileModel>();
            var viewsPath = Server.MapPath("~/Themes/Velnono/Content/file/QLKCT12");
            var dirInfo = Directory.GetFiles(viewsPath);

            foreach (var item in dirInfo)
            {
                FileInfo fileInfo = new FileInfo(item);
                var file = new UploadFileModel { Name = Path.GetFileName(item) };
                file.Size = fileInfo.Length;
                file.Path = "~/Themes/Velnono/Content/file/QLKCT12/" + Path.GetFileName(item);
                files.Add(file);
            }
            return PartialView(files);
        }

        [ChildActionOnly]
        public ActionResult QLKCT13()
        {
            var files = new List<UploadFileModel>();
            var viewsPath = Server.MapPath("~/Themes/Velnono/Content/file/QLKCT13");
            var dirInfo = Directory.GetFiles(viewsPath);

            foreach (var item in dirInfo)
            {
                FileInfo fileInfo = new FileInfo(item);
                var file = new UploadFileModel { Name = Path.GetFileName(item) };
                file.Size = fileInfo.Length;
                file.Path = "~/Themes/Velnono/Content/file/QLKCT13/" + Path.GetFileName(item);
                files.Add(file);
            }
            return PartialView(files);
        }

        [ChildActionOnly]
        public ActionResult QLKCT14()
        {
            var files = new List<UploadFileModel>();
            var viewsPath = Server.MapPath("~/Themes/Velnono/Content/file/QLKCT14");
            var dirInfo = Directory.GetFiles(viewsPath);

            foreach (var item in dirInfo)
            {
                FileInfo fileInfo = new FileInfo(item);
                var file = new UploadFileModel { Name = Path.GetFileName(item) };
                file.Size = fileInfo.Length;
                file.Path = "~/Themes/Velnono/Content/file/QLKCT14/" + Path.GetFileName(item);
                files.Add(file);
            }
            return PartialView(files);
        }

        public FileResult DownloadTC(string fileName, string folder)
        {
            try
            {
                // folder and fileName are joined with a slash. A null folder gives "/report.pdf",
                // which is rooted, so Path.Combine drops the base and the prefix check then raises
                // 404.
                var path = GetContentFilePath(folder + "/" + fileName);
                // The file name passed as the third argument makes the response an attachment, so
                // the browser saves the file instead of showing it.
                return File(path, "application/force-download", Path.GetFileName(path));
            }
            catch (Exception)
            {
                throw;
            }
        }

        public FileResult DownloadFile(string fileName)
        {
            try
            {
                var path = GetContentFilePath(fileName ?? "");
                return File(path, "application/force-download", Path.GetFileName(path));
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
                // Path.GetFileName keeps only the last segment of fileName, so only files directly
                // in the top folder can be read. The bytes are always labelled application/pdf.
                var areaPath = Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), Path.GetFileName(fileName));
                var bytes = System.IO.File.ReadAllBytes(areaPath);
                return File(bytes, "application/pdf");
            }
            catch (Exception)
            {
                throw;
            }
        }

        private string GetContentFilePath(string relativePath)
        {
            // The base path is normalized and given exactly one trailing separator, so the prefix
            // test cannot match a sibling folder such as file2.
            var basePath = Path.GetFullPath(Server.MapPath("~/Themes/Velnono/Content/file")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            // GetFullPath collapses ".." first, so "QLKCT11/../../Web.config" resolves outside the
            // base and gets a 404. The comparison ignores case.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new HttpException(404, "File not found");
            return fullPath;
        }
    }
}
