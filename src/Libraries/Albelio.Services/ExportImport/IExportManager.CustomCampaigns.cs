using System.Collections.Generic;
using Albelio.Core.Domain.CustomCampaigns;

namespace Albelio.Services.ExportImport
{
    public partial interface IExportManager
    {
        /// <summary>
        /// Export the vouchers of a campaign to an XLSX workbook
        /// </summary>
        byte[] ExportCustomCampaignVouchersToXlsx(List<CustomCampaignVoucher> vouchers);
    }
}
