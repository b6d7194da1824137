using System.Threading.Tasks;
using Albelio.Core;

namespace Albelio.Plugin.Widgets.InstantSearch.Services;

public interface IInstantSearchLicenseService
{
    Task<(bool IsValid, string Error, System.DateTime? Expires)> ValidateAsync();

    Task<(bool IsValid, string Error, System.DateTime? Expires, string DebugInfo)> ValidateWithDebugAsync();

    Task<bool> IsLicensedAsync();
}
