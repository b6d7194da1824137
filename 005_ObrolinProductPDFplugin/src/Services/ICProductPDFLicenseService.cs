using System.Threading.Tasks;

namespace Albelio.Plugin.Widgets.CProductPDF.Services
{
    /// <summary>
    /// Checks the purchase code of the settings (Live and PurchaseCode)
    /// </summary>
    public interface ICProductPDFLicenseService
    {
        Task<bool> IsLicensedAsync();

        /// <summary>
        /// Like IsLicensedAsync, but also returns a reason with the outcome.
        /// </summary>
        Task<(bool ok, string reason)> ValidateAsync();
    }
}
