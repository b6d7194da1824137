/*
 * Adds string columns across three tables: SystemName to Vendor, and FormGroupName and FormStepId
 * to both CustomerAttribute and VendorAttribute. Each add runs only if the column is missing, so
 * the migration tolerates databases that already have some of these columns. FluentMigrator
 * derives Down by reversing whichever add expressions Up actually collected.
 */
using FluentMigrator;

namespace Albelio.Data.Migrations
{
    [AlbelioMigration("2021/08/30 20:06:11:2551770", "New tables and columns added for QuateRex custom functionalities")]
    [SkipMigrationOnInstall]
    public class QuateRexSchemaMigrationVer5 : AutoReversingMigration
    {
        private readonly IMigrationManager _migrationManager;

        #region Ctor

        public QuateRexSchemaMigrationVer5(IMigrationManager migrationManager)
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
            if (!Schema.Table("Vendor").Column("SystemName").Exists())
            {
                // All five columns are 30-character, non-nullable strings with a default, which
                // lets them be added to tables that already contain rows.
                Alter.Table("Vendor").AddColumn("SystemName").AsString(30).NotNullable().WithDefaultValue(0);
            }
            
            if (!Schema.Table("CustomerAttribute").Column("FormGroupName").Exists())
            {
                Alter.Table("CustomerAttribute").AddColumn("FormGroupName").AsString(30).NotNullable().WithDefaultValue(0);
            }
            
            // FormStepId is declared as a 30-character string, so the database stores and compares
            // it as text, not as a number.
            if (!Schema.Table("CustomerAttribute").Column("FormStepId").Exists())
            {
                Alter.Table("CustomerAttribute").AddColumn("FormStepId").AsString(30).NotNullable().WithDefaultValue(0);
            }

            if (!Schema.Table("VendorAttribute").Column("FormGroupName").Exists())
            {
                Alter.Table("VendorAttribute").AddColumn("FormGroupName").AsString(30).NotNullable().WithDefaultValue(0);
            }
            
            if (!Schema.Table("VendorAttribute").Column("FormStepId").Exists())
            {
                Alter.Table("VendorAttribute").AddColumn("FormStepId").AsString(30).NotNullable().WithDefaultValue(0);
            }
        }
        
        #endregion
    }
}
