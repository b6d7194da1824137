/*
 * Grid row for a customer's uploaded document, with its title, type and upload time as text and an
 * optional download GUID.
 */
using System;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;


namespace Albelio.Admin.Models.Customers
{
    public partial class GeneralCustomersFilesListModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Nullable, so a row can exist with no downloadable file attached.
        /// </summary>
        public Guid? DownloadGuid { get; set; }

        #region Properties
        [AlbelioResourceDisplayName("Admin.Customers.Files.Title")]
        public string DocumentTitle { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.Files.Type")]
        public string DocumentType { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.Files.UploadedAt")]
        public string UploadedAt { get; set; }
        #endregion
    }
}
