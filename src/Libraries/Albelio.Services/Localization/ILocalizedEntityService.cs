using System;
using System.Linq.Expressions;
using Albelio.Core;
using Albelio.Core.Domain.Localization;

namespace Albelio.Services.Localization
{
    /// <summary>
    /// Localized entity service interface: the values of an entity's properties in other languages
    /// </summary>
    public partial interface ILocalizedEntityService
    {
        string GetLocalizedValue(int languageId, int entityId, string localeKeyGroup, string localeKey);

        void SaveLocalizedValue<T>(T entity, Expression<Func<T, string>> keySelector, string localeValue, int languageId)
            where T : BaseEntity, ILocalizedEntity;
    }
}
