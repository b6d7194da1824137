/*
 * Byte-backed report kinds numbered by order: UsersReport 0, CampaignsReport 1.
 */
namespace Albelio.Admin.Models.CustomCampaign
{
    public enum ReportType : byte
    {
        UsersReport,
        CampaignsReport,
    }
}
