namespace Albelio.Plugin.Widgets.Video.Services;

/// <summary>
/// WidgetsVideo renders nothing when IsLicensedAsync is false; product videos only pass the flag
/// on.
/// </summary>
public interface IVideoLicenseService
{
    /// <summary>
    /// True wenn Lizenz vorhanden UND nicht abgelaufen UND Domain passt.
    /// </summary>
    Task<bool> IsLicensedAsync();

    /// <summary>
    /// Immer frisch prüfen (für Admin-Konfigurationsseite).
    /// Gibt (gueltig, meldung, ablaufdatum) zurück.
    /// </summary>
    Task<(bool IsValid, string Message, DateTime? ExpiresAt)> ValidateAsync();
}
