/*
 * Declares license checks: a validation returning success, error and optional UTC expiry, a
 * variant that also returns debug text, and a plain yes/no.
 */
using System.Threading.Tasks;
using Albelio.Core;

namespace Albelio.Plugin.Widgets.InstantSearch.Services;

public interface IInstantSearchLicenseService
{
    Task<(bool ok, string error, System.DateTime? expiresUtc)> ValidateAsync();

    Task<(bool ok, string error, System.DateTime? expiresUtc, string debug)> ValidateWithDebugAsync();

    Task<bool> IsLicensedAsync();
}
