using Albelio.Core.Domain.Doctor;

namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents the use of a voucher for a consultation (the link stays active until the consultation is cancelled)
    /// </summary>
    public partial class CustomCampaignVoucherUsageHistory : BaseEntity
    {
        public int CustomCampaignVoucherId { get; set; }

        public virtual CustomCampaignVoucher CustomCampaignVoucher { get; set; }

        public int ConsultationId { get; set; }

        public virtual Consultation Consultation { get; set; }

        public bool LinkActive { get; set; }
    }
}
