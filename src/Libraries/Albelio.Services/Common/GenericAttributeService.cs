/*
 * Stores typed values against an entity as rows of entity id, key group, key, store and string
 * value, and publishes an event for each insert, update or delete. SaveAttribute converts the
 * value to an invariant string and then updates, inserts or deletes the matching row, so a blank
 * value is never kept. GenericAttributeExtensions reads these rows using the same matching.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Common;
using Albelio.Services.Events;

namespace Albelio.Services.Common
{
    /// <summary>
    /// Generic attribute service: values of an entity kept by key (entity id, key group = the entity's type name)
    /// </summary>
    public partial class GenericAttributeService : IGenericAttributeService
    {
        private readonly IRepository<GenericAttribute> _genericAttributeRepository;
        private readonly IEventPublisher _eventPublisher;

        public GenericAttributeService(IRepository<GenericAttribute> genericAttributeRepository, IEventPublisher eventPublisher)
        {
            this._genericAttributeRepository = genericAttributeRepository;
            this._eventPublisher = eventPublisher;
        }

        public virtual IList<GenericAttribute> GetAttributesForEntity(int entityId, string keyGroup)
        {
            // Loads every row for the entity across all stores. Callers filter by store and key in
            // memory.
            return _genericAttributeRepository.Table.Where(ga => ga.EntityId == entityId && ga.KeyGroup == keyGroup).ToList();
        }

        public virtual void SaveAttribute<TPropType>(BaseEntity entity, string key, TPropType value, int storeId = 0)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            var keyGroup = entity.GetUnproxiedEntityType().Name;
            // The key is compared ignoring case, so "LanguageId" and "languageid" refer to the
            // same row.
            var prop = GetAttributesForEntity(entity.Id, keyGroup)
                .FirstOrDefault(ga => ga.StoreId == storeId && ga.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase));
            // Null becomes an empty string, which the branches below treat as a delete, or as
            // nothing to write.
            var valueStr = value == null ? "" : TypeDescriptor.GetConverter(typeof(TPropType)).ConvertToInvariantString(value);

            if (prop != null)
            {
                // A blank or whitespace value deletes the existing row. For example, saving "" for
                // a key stored as "5" removes that row.
                if (string.IsNullOrWhiteSpace(valueStr))
                {
                    _genericAttributeRepository.Delete(prop);
                    _eventPublisher.EntityDeleted(prop);
                }
                else
                {
                    prop.Value = valueStr;
                    _genericAttributeRepository.Update(prop);
                    _eventPublisher.EntityUpdated(prop);
                }
            }
            else if (!string.IsNullOrWhiteSpace(valueStr))
            {
                // Reached only when no row exists and the value is not blank. With no row and a
                // blank value, nothing is written or published.
                prop = new GenericAttribute { EntityId = entity.Id, Key = key, KeyGroup = keyGroup, Value = valueStr, StoreId = storeId };
                _genericAttributeRepository.Insert(prop);
                _eventPublisher.EntityInserted(prop);
            }
        }
    }
}
