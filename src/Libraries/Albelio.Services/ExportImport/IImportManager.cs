using System.IO;

namespace Albelio.Services.ExportImport
{
    /// <summary>
    /// Import manager
    /// </summary>
    public partial interface IImportManager
    {
        /// <summary>
        /// Imports users from an XLSX file: a header row naming the columns (Email, FirstName, LastName), then a
        /// user a row; a new e-mail address becomes a registered customer, a known one gets the names of its row
        /// </summary>
        void ImportUserFromXlsx(Stream stream);
    }
}
