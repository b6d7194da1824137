using Albelio.Core.Domain.Localization;

namespace Albelio.Services.Localization
{
    /// <summary>
    /// Localization service
    /// </summary>
    public partial interface ILocalizationService
    {
        /// <summary>
        /// Gets a resource string of the working language (its key where there is none)
        /// </summary>
        string GetResource(string resourceKey);

        string GetResource(string resourceKey, int languageId, bool logIfNotFound = true, string defaultValue = "", bool returnEmptyIfNotFound = false);

        LocaleStringResource GetLocaleStringResourceByName(string resourceName, int languageId);

        void InsertLocaleStringResource(LocaleStringResource localeStringResource);

        void UpdateLocaleStringResource(LocaleStringResource localeStringResource);

        void DeleteLocaleStringResource(LocaleStringResource localeStringResource);
    }
}
