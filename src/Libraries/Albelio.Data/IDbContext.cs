using System.Collections.Generic;
using System.Data.Entity;
using Albelio.Core;

namespace Albelio.Data
{
    /// <summary>
    /// Data context
    /// </summary>
    public interface IDbContext
    {
        IDbSet<TEntity> Set<TEntity>() where TEntity : BaseEntity;

        int SaveChanges();

        /// <summary>
        /// The maximum lengths of the entity's string columns that the schema limits, by column name
        /// </summary>
        IDictionary<string, int> GetColumnsMaxLength(string entityTypeName, params string[] columnNames);
    }
}
