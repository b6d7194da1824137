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
        // GET: UploadFile
        public ActionResult Index()
        {
            var lstModel = new List<UploadFileModel>();
            // GetFiles with no search option returns top-level files only, so subfolders are never
            // listed.
            var list = Directory.GetFiles(Server.MapPath("~/Themes/Velnono/Content/file"));
            foreach (var item in list)
            {
                var fileInfo = new FileInfo(item);
                var model = new UploadFileModel();
                model.Name = Path.GetFileName(item);
                model.Size = fileInfo.Length;
                model.Path = "~/Themes/Velnono/Content/file/" + System.IO.Path.GetFileName(item);
                lstModel.Add(model);
            }
            return View(lstModel);
        }
        public FileResult Download(string img)
        {
            // GetFileName keeps only the name part, so the download stays inside the content file
            // folder.
            var filePath = System.IO.Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), System.IO.Path.GetFileName(img));
            return File(filePath, "application/force-download", System.IO.Path.GetFileName(filePath));
        }
        [HttpPost]
        public ActionResult Delete(string img)
        {
            // Only the name part is used. File.Delete does not throw when the file is already
            // gone.
            var filePath = System.IO.Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), System.IO.Path.GetFileName(img));
            System.IO.File.Delete(filePath);
            return Redirect(Request.UrlReferrer.ToString());
        }
        [HttpPost]
        public ActionResult Upload(HttpPostedFileBase file)
        {
            // Verify that the user selected a file
            if (file != null && file.ContentLength > 0)
            {
                try
                {
                    // extract only the filename
                    var filePath = System.IO.Path.Combine(Server.MapPath("~/Themes/Velnono/Content/file"), System.IO.Path.GetFileName(file.FileName));
                    // store the file inside the theme's file folder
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
            return Redirect(Request.UrlReferrer.ToString());
        }
    }
}
