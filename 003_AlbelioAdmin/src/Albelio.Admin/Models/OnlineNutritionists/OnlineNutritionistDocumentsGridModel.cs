/*
 * Row model for a grid of nutritionist documents. It shows the title, type and upload time as
 * display strings, a Guid for downloading, and whether the doctor deleted the document, also as a
 * string.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System;
using System.Web;


namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutritionistDocumentsGridModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Nullable, so a row can exist without a download Guid.
        /// </summary>
        public Guid? DownloadGuid { get; set; }

        [AlbelioResourceDisplayName("Admin.DoctorApplications.Documents.Title")]
        public string DocumentTitle { get; set; }

        [AlbelioResourceDisplayName("Admin.DoctorApplications.Documents.Type")]
        public string DocumentType { get; set; }

        [AlbelioResourceDisplayName("Admin.DoctorApplications.Documents.UploadedAt")]
        public string UploadedAt { get; set; }

        [AlbelioResourceDisplayName("Admin.DoctorApplications.Documents.DeletedByDoctor")]
        public string DeletedByDoctor { get; set; }
    }
}
