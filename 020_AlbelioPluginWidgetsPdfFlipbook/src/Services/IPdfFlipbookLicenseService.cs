namespace Albelio.Plugin.Widgets.PdfFlipbook.Services;

public interface IPdfFlipbookLicenseService
{
    Task<bool> IsLicensedAsync();

    Task<(bool isValid, string reason, DateTime? expirationDate)> ValidateAsync();
}
