using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Common;

namespace Albelio.Services.Common
{
    /// <summary>
    /// Generic attribute service interface
    /// </summary>
    public partial interface IGenericAttributeService
    {
        IList<GenericAttribute> GetAttributesForEntity(int entityId, string keyGroup);

        /// <summary>
        /// Saves an attribute of an entity for a store (an empty value deletes it)
        /// </summary>
        void SaveAttribute<TPropType>(BaseEntity entity, string key, TPropType value, int storeId = 0);
    }
}
