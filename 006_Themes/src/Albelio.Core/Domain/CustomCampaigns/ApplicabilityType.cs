namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents the applicability filter of the campaign list: campaigns of all specialities or of chosen topics
    /// </summary>
    public enum ApplicabilityType
    {
        None = 0,
        AllSpecialities = 1,
        NotAllSpecialities = 2
    }
}
