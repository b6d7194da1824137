using System;
using System.Threading.Tasks;

namespace Albelio.Plugin.Widgets.ContentPack.Services;

public interface IContentPackLicenseService
{
    Task<bool> IsLicensedAsync();

    /// <returns>(valid, message, expirationUtc) for the admin UI.</returns>
    Task<(bool ok, string errors, DateTime? expiresUtc)> ValidateAsync();
}
