/*
 * Declares license checks: a plain yes/no answer, or validity with a message and an optional UTC
 * expiry.
 */
namespace Albelio.Plugin.Widgets.PdfFlipbook.Services;

public interface IPdfFlipbookLicenseService
{
    Task<bool> IsLicensedAsync();

    Task<(bool IsValid, string Message, DateTime? ExpiresUtc)> ValidateAsync();
}
