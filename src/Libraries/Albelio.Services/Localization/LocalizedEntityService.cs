/*
 * Stores translations of entity properties as LocalizedProperty rows keyed by language, entity Id,
 * type name and property name. It reads them back with an empty string for a missing one. Saving
 * works as an upsert in which a blank value removes the row.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Localization;

namespace Albelio.Services.Localization
{
    /// <summary>
    /// Localized entity service: one LocalizedProperty row a language, entity and property
    /// </summary>
    public partial class LocalizedEntityService : ILocalizedEntityService
    {
        private readonly IRepository<LocalizedProperty> _localizedPropertyRepository;

        public LocalizedEntityService(IRepository<LocalizedProperty> localizedPropertyRepository)
        {
            this._localizedPropertyRepository = localizedPropertyRepository;
        }

        public virtual string GetLocalizedValue(int languageId, int entityId, string localeKeyGroup, string localeKey)
        {
            // A missing row gives "" rather than null, which GetLocalized treats as a reason to
            // use the entity's own value.
            return _localizedPropertyRepository.Table.FirstOrDefault(lp => lp.LanguageId == languageId && lp.EntityId == entityId
                && lp.LocaleKeyGroup == localeKeyGroup && lp.LocaleKey == localeKey)?.LocaleValue ?? "";
        }

        public virtual void SaveLocalizedValue<T>(T entity, Expression<Func<T, string>> keySelector, string localeValue, int languageId)
            where T : BaseEntity, ILocalizedEntity
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            // The selector must be a direct property access; for e => e.Name on type T the key is
            // "Name" and the group is T's name.
            var localeKey = ((PropertyInfo)((MemberExpression)keySelector.Body).Member).Name;
            var localeKeyGroup = typeof(T).Name;
            var prop = _localizedPropertyRepository.Table.FirstOrDefault(lp => lp.LanguageId == languageId && lp.EntityId == entity.Id
                && lp.LocaleKeyGroup == localeKeyGroup && lp.LocaleKey == localeKey);

            if (prop != null)
            {
                // A null, empty or whitespace value deletes an existing translation instead of
                // storing a blank one.
                if (string.IsNullOrWhiteSpace(localeValue))
                    _localizedPropertyRepository.Delete(prop);
                else
                {
                    prop.LocaleValue = localeValue;
                    _localizedPropertyRepository.Update(prop);
                }
            }
            else if (!string.IsNullOrWhiteSpace(localeValue))
            {
                // Reached only with a non-blank value and no existing row, so blanks never create
                // rows.
                _localizedPropertyRepository.Insert(new LocalizedProperty
                {
                    EntityId = entity.Id, LanguageId = languageId, LocaleKeyGroup = localeKeyGroup, LocaleKey = localeKey, LocaleValue = localeValue
                });
            }
        }
    }
}
