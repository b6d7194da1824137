namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents the campaign status filter of the campaign list
    /// </summary>
    public enum FilterCampaignStatus
    {
        None = 0,
        Activated = 1,
        Deactivated = 2,
        NotCanceledCampaigns = 3
    }
}
