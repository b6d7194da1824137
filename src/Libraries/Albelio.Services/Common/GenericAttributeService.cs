using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Common;

namespace Albelio.Services.Common
{
    /// <summary>
    /// Generic attribute service
    /// </summary>
    public partial class GenericAttributeService : IGenericAttributeService
    {
        private readonly IRepository<GenericAttribute> _genericAttributeRepository;

        public GenericAttributeService(IRepository<GenericAttribute> genericAttributeRepository)
        {
            this._genericAttributeRepository = genericAttributeRepository;
        }

        public virtual IList<GenericAttribute> GetAttributesForEntity(int entityId, string keyGroup)
        {
            return _genericAttributeRepository.Table.Where(ga => ga.EntityId == entityId && ga.KeyGroup == keyGroup).ToList();
        }

        public virtual void SaveAttribute<TPropType>(BaseEntity entity, string key, TPropType value, int storeId = 0)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var keyGroup = entity.GetType().Name;
            var prop = GetAttributesForEntity(entity.Id, keyGroup)
                .FirstOrDefault(ga => ga.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase) && ga.StoreId == storeId);
            var valueStr = value == null ? "" : TypeDescriptor.GetConverter(typeof(TPropType)).ConvertToInvariantString(value);

            if (prop != null)
            {
                if (string.IsNullOrWhiteSpace(valueStr))
                {
                    _genericAttributeRepository.Delete(prop);
                }
                else
                {
                    prop.Value = valueStr;
                    _genericAttributeRepository.Update(prop);
                }
            }
            else if (!string.IsNullOrWhiteSpace(valueStr))
            {
                _genericAttributeRepository.Insert(new GenericAttribute
                {
                    EntityId = entity.Id, Key = key, KeyGroup = keyGroup, Value = valueStr, StoreId = storeId
                });
            }
        }
    }
}
