/*
 * Writes custom campaign vouchers into a one-sheet Excel workbook and returns its bytes.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.CustomCampaigns;
using OfficeOpenXml;

namespace Albelio.Services.ExportImport
{
    public partial class ExportManager
    {
        public virtual byte[] ExportCustomCampaignVouchersToXlsx(List<CustomCampaignVoucher> vouchers)
        {
            // The header names go into row 1; the VoucherCode column holds each voucher's
            // generated code.
            var columns = new[] { "Id", "VoucherCode", "OneTimeOnly", "Used" };
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Vouchers");
                for (var i = 0; i < columns.Length; i++)
                    sheet.Cells[1, i + 1].Value = columns[i];

                // Cells are 1-based and data starts below the header, so three vouchers fill rows
                // 2 to 4. An empty list leaves only the header.
                var row = 2;
                foreach (var voucher in vouchers)
                {
                    var values = new object[] { voucher.Id, voucher.VoucherGeneratedCode, voucher.OneTimeOnly, voucher.Used };
                    for (var i = 0; i < values.Length; i++)
                        sheet.Cells[row, i + 1].Value = values[i];
                    row++;
                }
                // The bytes are taken before the package is disposed at the end of the using
                // block.
                return package.GetAsByteArray();
            }
        }
    }
}
