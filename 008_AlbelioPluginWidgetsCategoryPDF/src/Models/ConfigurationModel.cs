namespace Albelio.Plugin.Widgets.CategoryPDF.Models
{
    /// <summary>
    /// The configuration page: the settings are those of the product PDF widget, whose model this takes as it is
    /// </summary>
    public record ConfigurationModel : CProductPDF.Models.ConfigurationModel;
}
