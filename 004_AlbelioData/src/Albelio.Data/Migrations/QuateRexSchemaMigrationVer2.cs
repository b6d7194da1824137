/*
 * Creates the OtpRecord, Area, City and Region tables, each only if a table of that name is not
 * already there. The table shapes come from the entity types through the migration manager.
 * Because the class derives from AutoReversingMigration, FluentMigrator builds Down by reversing
 * the expressions that Up collects.
 */
using FluentMigrator;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Security;

namespace Albelio.Data.Migrations
{
    [AlbelioMigration("2021/08/24 12:30:55:2551770", "New tables and columns added for QuateRex custom functionalities")]
    [SkipMigrationOnInstall]
    public class QuateRexSchemaMigrationVer2 : AutoReversingMigration
    {
        private readonly IMigrationManager _migrationManager;

        #region Ctor

        public QuateRexSchemaMigrationVer2(IMigrationManager migrationManager)
        {
            _migrationManager = migrationManager;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Collects the UP migration expressions
        /// </summary>
        public override void Up()
        {
            // nameof gives the bare class name, so the check looks for a table called "OtpRecord";
            // Area, City and Region below follow the same pattern.
            if (!Schema.Table(nameof(OtpRecord)).Exists())
            {
                _migrationManager.BuildTable<OtpRecord>(Create);
            }

            if (!Schema.Table(nameof(Area)).Exists())
            {
                _migrationManager.BuildTable<Area>(Create);
            }
            
            if (!Schema.Table(nameof(City)).Exists())
            {
                _migrationManager.BuildTable<City>(Create);
            }

            if (!Schema.Table(nameof(Region)).Exists())
            {
                _migrationManager.BuildTable<Region>(Create);
            }
        }
        
        #endregion
    }
}
