// Stand-in for the later platform version: its data layer's migration types that part 004 calls, the platform's base
// schema (the tables 004's migrations alter), and the run of every migration at start against a SQLite file (the
// platform's database server can't be had here; its data is the in-memory store).
using System.Globalization;
using System.Reflection;
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Orders;
using FluentMigrator;
using FluentMigrator.Builders.Create;
using FluentMigrator.Runner;
using FluentMigrator.Runner.Initialization;

namespace Albelio.Data
{
    public enum DataProviderType
    {
        Unknown,
        SqlServer,
        MySql,
        PostgreSQL,
        SQLite
    }
}

namespace Albelio.Data.Migrations
{
    /// <summary>
    /// A migration whose version is the date and time it was written ("yyyy/MM/dd HH:mm:ss:fffffff")
    /// </summary>
    public class AlbelioMigrationAttribute : MigrationAttribute
    {
        public AlbelioMigrationAttribute(string dateTime, string description)
            : base(DateTime.ParseExact(dateTime, "yyyy/MM/dd HH:mm:ss:fffffff", CultureInfo.InvariantCulture).Ticks, description)
        {
        }
    }

    /// <summary>
    /// A migration that a fresh installation has no need of (its base schema holds the change); it runs on an update
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SkipMigrationOnInstallAttribute : Attribute
    {
    }

    public interface IMigrationManager
    {
        /// <summary>
        /// Creates the table of the entity: a column for each property of a simple type, Id the primary key
        /// </summary>
        void BuildTable<TEntity>(ICreateExpressionRoot create) where TEntity : BaseEntity;
    }

    public class MigrationManager : IMigrationManager
    {
        public void BuildTable<TEntity>(ICreateExpressionRoot create) where TEntity : BaseEntity
        {
            var table = create.Table(typeof(TEntity).Name);
            table.WithColumn(nameof(BaseEntity.Id)).AsInt32().PrimaryKey().Identity();
            foreach (var property in typeof(TEntity).GetProperties().Where(p => p.CanWrite && p.Name != nameof(BaseEntity.Id)))
            {
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var nullable = !property.PropertyType.IsValueType || type != property.PropertyType;
                var column = table.WithColumn(property.Name);
                var typed = type.IsEnum || type == typeof(int) ? column.AsInt32()
                    : type == typeof(string) ? column.AsString(int.MaxValue)
                    : type == typeof(bool) ? column.AsBoolean()
                    : type == typeof(decimal) ? column.AsDecimal(18, 4)
                    : type == typeof(DateTime) ? column.AsDateTime2()
                    : type == typeof(Guid) ? column.AsGuid()
                    : throw new NotSupportedException($"{typeof(TEntity).Name}.{property.Name}: {type.Name}");
                if (nullable)
                    typed.Nullable();
                else
                    typed.NotNullable();
            }
        }
    }

    /// <summary>
    /// The platform's base schema, as far as part 004's migrations alter it
    /// </summary>
    [AlbelioMigration("2020/01/31 11:24:16:2551771", "Base schema (host stand-in)")]
    public class BaseSchemaMigration : AutoReversingMigration
    {
        private readonly IMigrationManager _migrationManager;

        public BaseSchemaMigration(IMigrationManager migrationManager)
        {
            _migrationManager = migrationManager;
        }

        public override void Up()
        {
            _migrationManager.BuildTable<Product>(Create);
            _migrationManager.BuildTable<Order>(Create);
            _migrationManager.BuildTable<OrderItem>(Create);
            _migrationManager.BuildTable<ShoppingCartItem>(Create);
            foreach (var name in new[] { "Vendor", "CustomerAttribute", "VendorAttribute" })
                Create.Table(name).WithColumn("Id").AsInt32().PrimaryKey().Identity().WithColumn("Name").AsString(400).NotNullable();
        }
    }

    public static class MigrationRunner
    {
        /// <summary>
        /// Applies every migration of the loaded assemblies not yet applied to the database that the data settings
        /// (the DataSettings of part 004, the connection string accessor) name
        /// </summary>
        public static void MigrateUp(string connectionString)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == typeof(Migration).Assembly.GetName().Name))
                .ToArray();
            var dataSettingsType = assemblies.SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == "DataSettings" && typeof(IConnectionStringAccessor).IsAssignableFrom(t));
            if (dataSettingsType == null)
                return;
            var dataSettings = (IConnectionStringAccessor)Activator.CreateInstance(dataSettingsType);
            dataSettingsType.GetProperty("ConnectionString").SetValue(dataSettings, connectionString);
            dataSettingsType.GetProperty("DataProvider").SetValue(dataSettings, DataProviderType.SQLite);

            using var services = new ServiceCollection()
                .AddFluentMigratorCore()
                .ConfigureRunner(runner => runner.AddSQLite().ScanIn(assemblies).For.Migrations())
                .AddScoped(_ => dataSettings)
                .AddScoped<IMigrationManager, MigrationManager>()
                .BuildServiceProvider();
            using var scope = services.CreateScope();
            scope.ServiceProvider.GetRequiredService<IMigrationRunner>().MigrateUp();
        }
    }
}
