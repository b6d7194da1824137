/*
 * An Entity Framework 6 context whose model is assembled by reflection from the entity maps in
 * this assembly. It exposes entity sets and column length metadata through IDbContext. When EF
 * first builds the model for this context type, OnModelCreating runs and hands off to AddMaps.
 * AddMaps is public and static, so a model can also be built without a context instance, as the
 * SQL Server model in Extensions does.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity;
using System.Linq;
using Albelio.Core;
using Albelio.Data.Mapping;

namespace Albelio.Data
{
    /// <summary>
    /// EF6 object context over SQL Server, its model built from every map of this assembly
    /// </summary>
    public class AlbelioObjectContext : DbContext, IDbContext
    {
        public AlbelioObjectContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            AddMaps(modelBuilder);
            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Adds every AlbelioEntityTypeConfiguration map of this assembly to the model
        /// </summary>
        public static void AddMaps(DbModelBuilder modelBuilder)
        {
            // Matches only concrete classes whose direct base type is the generic map class. A
            // class that sits two levels below it has a different base type and is skipped.
            var typesToRegister = typeof(AlbelioObjectContext).Assembly.GetTypes()
                .Where(type => !type.IsAbstract && type.BaseType != null && type.BaseType.IsGenericType
                    && type.BaseType.GetGenericTypeDefinition() == typeof(AlbelioEntityTypeConfiguration<>));
            foreach (var type in typesToRegister)
            {
                // With dynamic, the Add call binds at run time to the overload for the map's
                // entity type. Each map therefore needs a public parameterless constructor.
                dynamic configurationInstance = Activator.CreateInstance(type);
                modelBuilder.Configurations.Add(configurationInstance);
            }
        }

        /// <summary>
        /// Hides DbContext.Set so the method matches the interface's BaseEntity constraint.
        /// </summary>
        public new IDbSet<TEntity> Set<TEntity>() where TEntity : BaseEntity
        {
            return base.Set<TEntity>();
        }

        public IDictionary<string, int> GetColumnsMaxLength(string entityTypeName, params string[] columnNames)
        {
            // Reads the conceptual model of this context. An unknown type name gives an empty
            // dictionary, and columns that were not asked for or have no length are left out. For
            // example, asking for "Name" and "Id" returns only Name, and only if Name has a
            // maximum length.
            var entityType = ((IObjectContextAdapter)this).ObjectContext.MetadataWorkspace.GetItems<EntityType>(DataSpace.CSpace)
                .FirstOrDefault(type => type.Name == entityTypeName);
            return entityType?.Properties.Where(p => columnNames.Contains(p.Name) && p.MaxLength.HasValue)
                .ToDictionary(p => p.Name, p => p.MaxLength.Value) ?? new Dictionary<string, int>();
        }
    }
}
