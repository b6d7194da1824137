/*
 * Row data for a grid of a customer's consultation documents. The upload time, uploader and
 * patient-deletion date are plain strings, so whoever fills a row formats them first.
 */
using System;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Customers
{
    public partial class ConsultationDocumentsListModel : BaseAlbelioEntityModel
    {
        public Guid? DownloadGuid { get; set; }

        public string DocumentTitle { get; set; }

        public string UploadedAt { get; set; }

        public string UploadedBy { get; set; }

        public string DeletedByPatientOn { get; set; }
    }
}
