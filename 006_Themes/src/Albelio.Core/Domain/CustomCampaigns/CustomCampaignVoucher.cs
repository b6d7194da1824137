namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents a voucher code generated for a campaign
    /// </summary>
    public partial class CustomCampaignVoucher : BaseEntity
    {
        public int CustomCampaignId { get; set; }

        public virtual CustomCampaign CustomCampaign { get; set; }

        public string VoucherGeneratedCode { get; set; }

        public bool OneTimeOnly { get; set; }

        public bool Used { get; set; }
    }
}
