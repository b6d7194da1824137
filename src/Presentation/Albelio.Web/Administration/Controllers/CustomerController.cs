using System;
using System.Web.Mvc;
using Albelio.Services.Media;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// The customers' admin pages: of their actions only the one that shows a generated file is written (the
    /// specialists' controller takes the others in)
    /// </summary>
    public partial class CustomerController : BaseAdminController
    {
        private readonly IDownloadService _downloadService;

        public CustomerController(IDownloadService downloadService)
        {
            this._downloadService = downloadService;
        }

        /// <summary>
        /// Shows a stored file (a generated PDF, the download of the guid) in the browser
        /// </summary>
        public virtual ActionResult OpenFileInNewTab(string fileDownloadUrl, Guid? downloadId, string name)
        {
            var download = downloadId.HasValue ? _downloadService.GetDownloadByGuid(downloadId.Value) : null;
            if (download?.DownloadBinary == null)
                return HttpNotFound();

            Response.AppendHeader("Content-Disposition", "inline; filename=" + (name ?? download.Filename) + "." + download.Extension);
            return File(download.DownloadBinary, download.ContentType);
        }
    }
}
