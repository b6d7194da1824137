namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents the type of a campaign's discount: a percentage or an amount
    /// </summary>
    public enum DiscountType
    {
        Procentual = 0,
        Valoric = 1
    }
}
