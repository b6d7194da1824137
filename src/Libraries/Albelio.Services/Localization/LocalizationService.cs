/*
 * Looks up, adds, changes and removes LocaleStringResource rows. It also turns a resource key into
 * text for a language, falling back to a default or to the key itself.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Localization;

namespace Albelio.Services.Localization
{
    /// <summary>
    /// Localization service
    /// </summary>
    public partial class LocalizationService : ILocalizationService
    {
        private readonly IRepository<LocaleStringResource> _lsrRepository;
        private readonly IWorkContext _workContext;

        public LocalizationService(IRepository<LocaleStringResource> lsrRepository, IWorkContext workContext)
        {
            this._lsrRepository = lsrRepository;
            this._workContext = workContext;
        }

        public virtual string GetResource(string resourceKey)
        {
            // With no working language the id is 0, so the lookup matches only rows stored with
            // language 0.
            return GetResource(resourceKey, _workContext.WorkingLanguage?.Id ?? 0);
        }

        public virtual string GetResource(string resourceKey, int languageId, bool logIfNotFound = true, string defaultValue = "", bool returnEmptyIfNotFound = false)
        {
            // Fallback order: the stored value (even if empty), then a non-empty defaultValue,
            // then "" with returnEmptyIfNotFound, else the key; a missing "Account.Login" with no
            // default returns "Account.Login".
            var resource = GetLocaleStringResourceByName(resourceKey, languageId);
            if (resource != null)
                return resource.ResourceValue;
            if (!string.IsNullOrEmpty(defaultValue))
                return defaultValue;
            return returnEmptyIfNotFound ? "" : resourceKey;
        }

        public virtual LocaleStringResource GetLocaleStringResourceByName(string resourceName, int languageId)
        {
            // Names match case-insensitively; where several rows match, FirstOrDefault returns one
            // of them in no defined order.
            return _lsrRepository.Table.FirstOrDefault(r => r.LanguageId == languageId
                && r.ResourceName.Equals(resourceName, StringComparison.InvariantCultureIgnoreCase));
        }

        public virtual void InsertLocaleStringResource(LocaleStringResource localeStringResource)
        {
            // Unlike LanguageService, the insert, update and delete here publish no events.
            _lsrRepository.Insert(localeStringResource);
        }

        public virtual void UpdateLocaleStringResource(LocaleStringResource localeStringResource)
        {
            _lsrRepository.Update(localeStringResource);
        }

        public virtual void DeleteLocaleStringResource(LocaleStringResource localeStringResource)
        {
            _lsrRepository.Delete(localeStringResource);
        }
    }
}
