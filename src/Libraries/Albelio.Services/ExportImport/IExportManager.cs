using System.Collections.Generic;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Services.ExportImport
{
    /// <summary>
    /// Export manager interface
    /// </summary>
    public partial interface IExportManager
    {
        /// <summary>
        /// Export specialists to an XLSX workbook
        /// </summary>
        byte[] ExportSpecialistsToXlsx(IList<OnlineNutritionist> specialists);
    }
}
