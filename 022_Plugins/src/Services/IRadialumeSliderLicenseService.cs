/*
 * Declares two license checks: a plain yes/no query, and a per-store validation returning the flag
 * plus an optional email account and valid-until date.
 */
using Albelio.Core;

namespace Albelio.Plugin.Widgets.RadialumeSlider.Services
{
    public interface IRadialumeSliderLicenseService
    {
        Task<bool> IsLicensedAsync();
        Task<(bool IsLicensed, string? EmailAccount, DateTime? ValidUntil)> ValidateAsync(int storeScope = 0);
    }
}
