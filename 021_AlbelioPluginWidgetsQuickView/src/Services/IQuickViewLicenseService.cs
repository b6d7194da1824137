namespace Albelio.Plugin.Widgets.QuickView.Services;

/// <summary>
/// Two checks: a plain yes/no for public rendering, and a detailed result for the admin page.
/// </summary>
public interface IQuickViewLicenseService
{
    Task<bool> IsLicensedAsync();

    /// <returns>(ok, error, expires) for the admin UI.</returns>
    Task<(bool ok, string error, DateTime? expires)> ValidateAsync();
}
