using System;
using System.ComponentModel;
using System.Linq;
using Albelio.Core;

namespace Albelio.Services.Common
{
    public static class GenericAttributeExtensions
    {
        /// <summary>
        /// Gets an attribute of an entity for a store (the default value where it has none)
        /// </summary>
        public static TPropType GetAttribute<TPropType>(this BaseEntity entity, string key,
            IGenericAttributeService genericAttributeService, int storeId = 0)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            var prop = genericAttributeService.GetAttributesForEntity(entity.Id, entity.GetType().Name)
                .FirstOrDefault(ga => ga.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase) && ga.StoreId == storeId);
            if (prop == null || string.IsNullOrEmpty(prop.Value))
                return default(TPropType);
            return (TPropType)TypeDescriptor.GetConverter(typeof(TPropType)).ConvertFromInvariantString(prop.Value);
        }
    }
}
