namespace Albelio.Core.Domain.Localization
{
    /// <summary>
    /// Marks an entity whose properties can be localized (LocalizedProperty rows)
    /// </summary>
    public partial interface ILocalizedEntity
    {
    }
}
