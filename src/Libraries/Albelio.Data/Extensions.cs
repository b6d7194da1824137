using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace Albelio.Data
{
    public static class Extensions
    {
        //the SQL Server model of the maps, the schema a configured database has
        private static readonly Lazy<DbModel> SqlServerModel = new Lazy<DbModel>(() =>
        {
            var builder = new DbModelBuilder();
            AlbelioObjectContext.AddMaps(builder);
            return builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));
        });

        /// <summary>
        /// The maximum lengths of an entity's string columns (those with a length), by column name
        /// </summary>
        public static IDictionary<string, int> GetColumnsMaxLength(this IDbContext context, string entityTypeName, params string[] columnNames)
        {
            var entityType = SqlServerModel.Value.ConceptualModel.EntityTypes.FirstOrDefault(e => e.Name == entityTypeName);
            if (entityType == null)
                return new Dictionary<string, int>();

            return entityType.Properties
                .Where(p => columnNames.Contains(p.Name) && p.PrimitiveType.ClrEquivalentType == typeof(string) && p.MaxLength.HasValue)
                .ToDictionary(p => p.Name, p => p.MaxLength.Value);
        }
    }
}
