/*
 * Manages the files in one theme folder: lists them, sends one as a download, deletes one, and
 * stores an uploaded one. Each action maps the same app-relative folder to a disk path with
 * Server.MapPath. Download, Delete and Upload pass the incoming name through Path.GetFileName, so
 * only its last segment is joined to that folder. Delete and Upload then send the browser back to
 * the referring page.
 */
using Albelio.Admin.Models.Common;
using Albelio.Admin.Models.UploadedFile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    public class UploadFileController : Controller
    {
        /// <summary>
        /// Extensions of the files the web server runs as code (pages, handlers, services, Razor pages) or reads as its configuration
        /// </summary>
        private static readonly string[] ServerExecutableExtensions = { ".aspx", ".ashx", ".asmx", ".asax", ".ascx", ".axd", ".master", ".cshtml", ".vbhtml", ".svc", ".rem", ".soap", ".xoml", ".xamlx", ".config" };

        // GET: UploadFile
        public ActionResult Index()
        {
            var lstModel = new List<UploadFileModel>();
            // Directory.GetFiles returns only the files directly in the folder, not subfolders, so
            // each row describes one file.
            var list = Directory.GetFiles(Server.MapPath("~/Themes/Velnono/Content/file"));
            foreach (var item in list)
            {
                var fileInfo = new FileInfo(item);
                var model = new UploadFileModel();
                model.Name = Path.GetFileName(item);
                model.Size = fileInfo.Length;
                // Keeps the app-relative form for the view, e.g. "a.pdf" becomes
                // "~/Themes/Velnono/Content/file/a.pdf".
                model.Path = "~/Themes/Velnono/Content/file/" + System.IO.Path.GetFileName(item);
                lstModel.Add(model);
            }
            return View(lstModel);
        }
        public FileResult Download(string img)
        {
            // Only the last path segment is kept, so "docs/x.png" resolves to "x.png" inside the
            // folder.
            var filePath = System.IO.Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), System.IO.Path.GetFileName(img));
            return File(filePath, "application/force-download", System.IO.Path.GetFileName(filePath));
        }
        [HttpPost]
        public ActionResult Delete(string img)
        {
            var filePath = System.IO.Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), System.IO.Path.GetFileName(img));
            // File.Delete throws no exception when the file is already gone.
            System.IO.File.Delete(filePath);
            return Redirect(Request.UrlReferrer.ToString());
        }
        [HttpPost]
        public ActionResult Upload(HttpPostedFileBase file)
        {
            // Verify that the user selected a file
            if (file != null && file.ContentLength > 0)
            {
                // The extension is lowercased before the lookup, so "PAGE.ASPX" matches ".aspx"
                // and goes to the catch block unsaved.
                try
                {
                    // extract only the filename
                    var filePath = System.IO.Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), System.IO.Path.GetFileName(file.FileName));
                    // store the file inside the theme's file folder, unless the server would run it
                    if (Array.IndexOf(ServerExecutableExtensions, System.IO.Path.GetExtension(filePath).ToLowerInvariant()) >= 0)
                        throw new InvalidOperationException("A file of this type cannot be uploaded.");
                    file.SaveAs(filePath);

                    Response.Write("<script>alert('File uploaded successfully')</script>");
                }
                catch (Exception ex)
                {
                    Response.Write("<script>ERROR: " + ex.Message + " </script>");
                }
            }
            else
            {
                ViewBag.Message = "You have not specified a file.";
            }
            // Both branches end here, returning the user to the page the form was posted from.
            return Redirect(Request.UrlReferrer.ToString());
        }
    }
}
