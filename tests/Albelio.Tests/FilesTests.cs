/*
 * Checks the administrator's file upload page and the public and process pages that serve files
 * from the theme's file folder. Files are written to the real folder under the program's directory
 * through CommonHelper.MapPath. Controllers get a hand-made HttpContextBase in place of a running
 * web server. The upload tests send files through PostedFile. The process test places its
 * documents directly with Put before asking the pages to list and serve them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Admin.Controllers;
using Albelio.Admin.Models.UploadedFile;
using Albelio.Core;
using Albelio.Web.Controllers;
using Autofac;
using Xunit;

namespace Albelio.Tests
{
    public class FilesTests
    {
        /// <summary>
        /// Virtual path of the folder every page here lists and serves from; listed paths are
        /// compared against it.
        /// </summary>
        private const string Folder = "~/Themes/Velnono/Content/file";

        [Fact]
        public void Uploaded_file_is_listed_downloaded_and_deleted()
        {
            var content = Encoding.UTF8.GetBytes("price list");
            using (var scope = Program.BeginRequest())
            {
                var admin = Controller<UploadFileController>(scope);
                // The action redirects back to the referrer, which Request below fixes at the
                // admin file page.
                var upload = (RedirectResult)admin.Upload(new PostedFile("price-list.txt", content));
                Assert.Equal("http://127.0.0.1/Admin/UploadFile/Index", upload.Url);

                var listed = Assert.Single(List(admin), f => f.Name == "price-list.txt");
                Assert.Equal(content.Length, listed.Size);
                Assert.Equal(Folder + "/price-list.txt", listed.Path);

                var download = (FilePathResult)admin.Download("price-list.txt");
                Assert.Equal("price-list.txt", download.FileDownloadName);
                // A FilePathResult names a file on disk, so its bytes are read back from there.
                Assert.Equal(content, File.ReadAllBytes(download.FileName));

                admin.Delete("price-list.txt");
                Assert.DoesNotContain(List(admin), f => f.Name == "price-list.txt");

                //a page the server would run is not stored
                admin.Upload(new PostedFile("price-list.aspx", Encoding.UTF8.GetBytes("<%= 6 * 7 %>")));
                Assert.DoesNotContain(List(admin), f => f.Name == "price-list.aspx");
            }
        }

        [Fact]
        public void Public_brochure_download_serves_the_brochure_uploaded_by_the_administrator()
        {
            // A new Guid in the content makes a brochure left by an earlier run fail the byte
            // comparison.
            var brochure = Encoding.ASCII.GetBytes("%PDF-1.4 brochure " + Guid.NewGuid());
            using (var scope = Program.BeginRequest())
            {
                Controller<UploadFileController>(scope).Upload(new PostedFile("Velnono-brochure.pdf", brochure));

                // DownloadFile takes no argument, so the brochure is expected under exactly this
                // file name.
                var download = (FilePathResult)Controller<DownloadsController>(scope).DownloadFile();
                Assert.Equal("Velnono-brochure.pdf", download.FileDownloadName);
                Assert.Equal(brochure, File.ReadAllBytes(download.FileName));
            }
        }

        [Fact]
        public void Process_pages_list_and_serve_their_documents()
        {
            // Documents go into a TTQTCT subfolder, a QLKCT12 subfolder and the folder itself. The
            // pages list a subfolder and serve root files by name alone.
            var ttqtct = Put("TTQTCT/ttqtct-step.docx");
            var qlkct12 = Put("QLKCT12/qlkct12-form.xlsx");
            var root = Put("process-overview.pdf");
            using (var scope = Program.BeginRequest())
            {
                var ttqtctPage = Controller<TTQTCTProcessController>(scope);
                Assert.Contains(Listed(ttqtctPage.TTQTCT()), f => f.Name == "ttqtct-step.docx" && f.Path == Folder + "/TTQTCT/ttqtct-step.docx");
                // DownloadTC takes the file name and the subfolder separately.
                Assert.Equal(ttqtct, Served(ttqtctPage.DownloadTC("ttqtct-step.docx", "TTQTCT")));
                Assert.Equal(root, Served(ttqtctPage.DownloadFile("process-overview.pdf")));

                var tcPage = Controller<TCProcessController>(scope);
                Assert.Contains(Listed(tcPage.QLKCT12()), f => f.Name == "qlkct12-form.xlsx" && f.Size == qlkct12.Length);
                Assert.Equal(qlkct12, Served(tcPage.DownloadTC("qlkct12-form.xlsx", "QLKCT12")));
                // ViewFile returns the bytes themselves rather than a path.
                Assert.Equal(root, ((FileContentResult)tcPage.ViewFile("process-overview.pdf")).FileContents);

                var tkPage = Controller<TKProcessController>(scope);
                Assert.Equal(root, Served(tkPage.DownloadFile("process-overview.pdf")));
                var view = (FileContentResult)tkPage.ViewFile("process-overview.pdf");
                Assert.Equal("application/pdf", view.ContentType);
                Assert.Equal(root, view.FileContents);

                // the TC page serves only files inside the theme's file folder
                var outside = Assert.Throws<HttpException>(() => tcPage.DownloadTC("Web.config", "../../../.."));
                Assert.Equal(404, outside.GetHttpCode());
            }
        }

        private static List<UploadFileModel> List(UploadFileController admin) => (List<UploadFileModel>)((ViewResult)admin.Index()).Model;

        private static List<UploadFileModel> Listed(ActionResult partial) => (List<UploadFileModel>)((PartialViewResult)partial).Model;

        /// <summary>
        /// Works only for a FilePathResult; a result carrying bytes throws InvalidCastException.
        /// </summary>
        private static byte[] Served(FileResult result) => File.ReadAllBytes(((FilePathResult)result).FileName);

        /// <summary>
        /// A document placed in the theme's file folder (as the site's documents are deployed)
        /// </summary>
        private static byte[] Put(string relativePath)
        {
            // The relative path and a new Guid make each run's content differ, so a byte match
            // shows the page served this run's file.
            var content = Encoding.UTF8.GetBytes(relativePath + " " + Guid.NewGuid());
            var path = CommonHelper.MapPath(Folder + "/" + relativePath);
            // Creates missing parent folders, such as TTQTCT, before the write.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return content;
        }

        /// <summary>
        /// A controller resolved from the request scope, with a request coming from the admin file page and
        /// Server.MapPath over the program's folder (the file folders exist as the build makes them)
        /// </summary>
        private static T Controller<T>(ILifetimeScope scope) where T : Controller
        {
            // Makes the root folder and its subfolders before each controller is built;
            // CreateDirectory leaves existing folders as they are.
            foreach (var folder in new[] { "", "/TTQTCT", "/QLKCT11", "/QLKCT12", "/QLKCT13", "/QLKCT14" })
                Directory.CreateDirectory(CommonHelper.MapPath(Folder + folder));
            var controller = scope.Resolve<T>();
            // Route data is empty, and the context below supplies only a request, response and
            // server. Any other HttpContextBase member the action touches throws
            // NotImplementedException.
            controller.ControllerContext = new ControllerContext(new Context(), new RouteData(), controller);
            return controller;
        }

        private class Context : HttpContextBase
        {
            /// <summary>
            /// Single instances, so every read of Request, Response or Server on one context gets
            /// the same object.
            /// </summary>
            private readonly HttpRequestBase _request = new Request();
            private readonly HttpResponseBase _response = new Response();
            private readonly HttpServerUtilityBase _server = new Server();
            public override HttpRequestBase Request => _request;
            public override HttpResponseBase Response => _response;
            public override HttpServerUtilityBase Server => _server;
        }

        private class Request : HttpRequestBase
        {
            public override Uri UrlReferrer => new Uri("http://127.0.0.1/Admin/UploadFile/Index");
        }

        private class Response : HttpResponseBase
        {
            /// <summary>
            /// Written text is dropped.
            /// </summary>
            public override void Write(string s) { }
        }

        private class Server : HttpServerUtilityBase
        {
            public override string MapPath(string path) => CommonHelper.MapPath(path);
        }

        /// <summary>
        /// Only the name, length and SaveAs are given. InputStream, ContentType and the other
        /// members keep HttpPostedFileBase's NotImplementedException.
        /// </summary>
        private class PostedFile : HttpPostedFileBase
        {
            private readonly string _name;
            private readonly byte[] _content;
            public PostedFile(string name, byte[] content) { _name = name; _content = content; }
            public override string FileName => _name;
            public override int ContentLength => _content.Length;
            public override void SaveAs(string filename) => File.WriteAllBytes(filename, _content);
        }
    }
}
