/*
 * Builds an XLSX workbook in memory with one worksheet named "Specialists": a header row of nine
 * column names, then one row per specialist, and returns the package's bytes.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.OnlineNutritionists;
using OfficeOpenXml;

namespace Albelio.Services.ExportImport
{
    /// <summary>
    /// Export manager: XLSX workbooks (EPPlus)
    /// </summary>
    public partial class ExportManager : IExportManager
    {
        public virtual byte[] ExportSpecialistsToXlsx(IList<OnlineNutritionist> specialists)
        {
            // These header names must stay in the same order as the values array below, column by
            // column.
            var columns = new[] { "Id", "FirstName", "LastName", "Email", "Company", "ProfessionalTitle", "Experience", "Active", "CreatedOnUtc" };
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Specialists");
                for (var i = 0; i < columns.Length; i++)
                    sheet.Cells[1, i + 1].Value = columns[i];

                // Row 1 holds the headers, so data starts at row 2; an empty list yields a sheet
                // with headers only.
                var row = 2;
                foreach (var specialist in specialists)
                {
                    // A missing Customer, Company or ProfessionalTitle gives a null value and an
                    // empty cell; the creation time is written as text in UTC, not as a date
                    // value.
                    var values = new object[]
                    {
                        specialist.Id, specialist.FirstName, specialist.LastName, specialist.Customer?.Email, specialist.Company?.Name,
                        specialist.ProfessionalTitle?.Title, specialist.Experience, specialist.Active, specialist.CreatedOnUtc.ToString("yyyy-MM-dd HH:mm")
                    };
                    for (var i = 0; i < values.Length; i++)
                        sheet.Cells[row, i + 1].Value = values[i];
                    row++;
                }
                // Read before the using block disposes the package.
                return package.GetAsByteArray();
            }
        }
    }
}
