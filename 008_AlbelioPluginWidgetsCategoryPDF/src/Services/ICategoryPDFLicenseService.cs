using System.Threading.Tasks;

namespace Albelio.Plugin.Widgets.CategoryPDF.Services
{
    /// <summary>
    /// Checks the purchase code of the settings (Live and PurchaseCode)
    /// </summary>
    public interface ICategoryPDFLicenseService
    {
        Task<bool> IsLicensedAsync();

        /// <summary>
        /// Like IsLicensedAsync, but also returns a reason string.
        /// </summary>
        Task<(bool isLicensed, string reason)> ValidateAsync();
    }
}
