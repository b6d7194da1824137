/*
 * Reads a generic attribute of an entity and converts it to the requested type. Rows are matched
 * by store and key in the same way that GenericAttributeService.SaveAttribute matches them.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Infrastructure;

namespace Albelio.Services.Common
{
    public static class GenericAttributeExtensions
    {
        /// <summary>
        /// Gets a generic attribute of an entity, converted to its type (the default value when it is not set)
        /// </summary>
        public static TPropType GetAttribute<TPropType>(this BaseEntity entity, string key, int storeId = 0)
        {
            // Resolves the attribute service from the engine container on every call.
            return GetAttribute<TPropType>(entity, key, EngineContext.Current.Resolve<IGenericAttributeService>(), storeId);
        }

        public static TPropType GetAttribute<TPropType>(this BaseEntity entity, string key, IGenericAttributeService genericAttributeService, int storeId = 0)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            // The key group is the entity's unproxied type name, so a lazy-loading proxy reads the
            // same rows as the plain entity. The key is compared ignoring case but the store must
            // match exactly, so store 0 values are not used as a fallback.
            var prop = genericAttributeService.GetAttributesForEntity(entity.Id, entity.GetUnproxiedEntityType().Name)
                .FirstOrDefault(ga => ga.StoreId == storeId && ga.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase));
            if (prop == null || string.IsNullOrEmpty(prop.Value))
                return default(TPropType);

            // Converts with the invariant culture, the same way SaveAttribute writes. For example,
            // "1.5" read as decimal gives 1.5m.
            return (TPropType)TypeDescriptor.GetConverter(typeof(TPropType)).ConvertFromInvariantString(prop.Value);
        }
    }
}
