namespace Albelio.Plugin.Widgets.MegaMenu.Services;

/// <summary>
/// Validates the license of the MegaMenu plugin against the vendor server.
/// </summary>
public interface IMegaMenuLicenseService
{
    /// <summary>
    /// Performs a live check with the vendor API (no cache) using the configured license and shop URL.
    /// </summary>
    Task<bool> IsLicensedAsync();

    /// <summary>
    /// Returns the current trial validation status including the trial end date (if any).
    /// </summary>
    Task<(bool IsValid, string? Error, DateTime? ExpiresUtc)> ValidateAsync();
}
