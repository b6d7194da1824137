namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents the "vouchers generated" filter of the campaign list
    /// </summary>
    public enum VoucherCodesStatus
    {
        None = 0,
        Generated = 1,
        NotGenerated = 2
    }
}
