namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents the status of a campaign (the admin pages say Active/Inactive, the services Activated/Deactivated)
    /// </summary>
    public enum CampaignStatus
    {
        Upcoming = 0,
        Active = 1,
        Activated = Active,
        Inactive = 2,
        Deactivated = Inactive,
        Closed = 3
    }
}
