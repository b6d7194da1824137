/*
 * Three voucher generation methods with fixed numbers; None is zero, the default.
 */
namespace Albelio.Admin.Models.CustomCampaign
{
    public enum GenerateVouchersMethod
    {
        None = 0,
        Automatic = 1,
        Personalized = 2
    }
}
