/*
 * Checks that the Entity Framework model built from the context's maps, for the SQL Server
 * provider with manifest token 2008, has a store entity set for every entity that a map in the
 * data assembly configures.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Albelio.Data;
using Albelio.Data.Mapping;
using Xunit;

namespace Albelio.Tests
{
    public class DataModelTests
    {
        [Fact]
        public void Sql_server_model_builds_from_every_map()
        {
            var builder = new DbModelBuilder();
            AlbelioObjectContext.AddMaps(builder);
            var model = builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));

            // A map is a type whose direct base type is the generic
            // AlbelioEntityTypeConfiguration. Its type argument is the mapped entity, which is
            // compared by simple name with the store sets.
            var maps = typeof(AlbelioObjectContext).Assembly.GetTypes()
                .Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(AlbelioEntityTypeConfiguration<>))
                .Select(t => t.BaseType.GetGenericArguments()[0].Name);
            var tables = model.StoreModel.Container.EntitySets.Select(s => s.ElementType.Name).ToList();
            Assert.All(maps, entity => Assert.Contains(entity, tables));
        }
    }
}
