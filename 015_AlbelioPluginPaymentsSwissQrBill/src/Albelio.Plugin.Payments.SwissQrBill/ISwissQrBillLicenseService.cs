using System.Threading.Tasks;

public interface ISwissQrBillLicenseService
{
    /// <summary>True, wenn für die aktuelle Store-URL eine valide Lizenz vorliegt.</summary>
    Task<bool> IsLicensedAsync();
    Task<(bool ok, string error)> ValidateAsync();
}
