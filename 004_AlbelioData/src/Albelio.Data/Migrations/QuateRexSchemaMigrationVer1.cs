/*
 * Removes the table named OTPRecord from an existing database if it is present; Up collects either
 * a single delete expression or none at all.
 */
using FluentMigrator;

namespace Albelio.Data.Migrations
{
    [AlbelioMigration("2021/08/22 12:30:55:2551770", "New tables and columns added for QuateRex custom functionalities")]
    [SkipMigrationOnInstall]
    public class QuateRexSchemaMigrationVer1 : Migration
    {
        private readonly IMigrationManager _migrationManager;

        #region Ctor
        
        public QuateRexSchemaMigrationVer1(IMigrationManager migrationManager)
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
            // The existence check keeps the migration from failing on databases where the table
            // was never created or is already gone, since deleting a missing table raises an
            // error.
            if (Schema.Table("OTPRecord").Exists())
            {
                Delete.Table("OTPRecord");   
            }
        }

        #endregion

        /// <summary>
        /// Collects the DOWN migration expressions
        /// </summary>
        public override void Down()
        {
        }
    }
}
