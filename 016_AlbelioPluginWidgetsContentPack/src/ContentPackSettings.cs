/*
 * Stored plugin settings: the pack list as JSON, the purchase code, a TrialIssued flag and an
 * upload cap in MB that defaults to 200.
 */
using Albelio.Core.Configuration;

namespace Albelio.Plugin.Widgets.ContentPack;

public class ContentPackSettings : ISettings
{
    public string PacksJson { get; set; }

    public string PurchaseCode { get; set; }

    public bool TrialIssued { get; set; }

    public int MaxUploadSizeMB { get; set; } = 200;
}
