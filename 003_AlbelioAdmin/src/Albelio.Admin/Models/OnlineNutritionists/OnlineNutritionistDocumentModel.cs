/*
 * Holds a nutritionist document's metadata (uploader, optional customer, download Guid, title,
 * extension and creation text) together with the uploaded file itself, which binds from a posted
 * file field.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System;
using System.ComponentModel;
using System.Web;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutritionistDocumentModel : BaseAlbelioEntityModel
    {
        public int? CustomerId { get; set; }
        public int UploadedById { get; set; }
        public Guid? DownloadGuid { get; set; }
        public string DocumentTitle { get; set; }
        public string DocumentExtension { get; set; }
        public string CreatedOnUtc { get; set; }

        [DisplayName("Upload File")]
        public HttpPostedFileBase Document { get; set; }
    }
}
