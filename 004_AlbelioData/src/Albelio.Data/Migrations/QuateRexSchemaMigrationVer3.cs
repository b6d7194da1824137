/*
 * Adds two boolean columns, IsPerishable and IsCashOnDelivery, to the Product table. Each column
 * is skipped if it already exists, so a rerun does not fail on a duplicate column. FluentMigrator
 * derives Down by reversing the collected add-column expressions.
 */
using FluentMigrator;

namespace Albelio.Data.Migrations
{
    [AlbelioMigration("2021/08/25 22:54:40:2551771", "New tables and columns added for QuateRex custom functionalities")]
    [SkipMigrationOnInstall]
    public class QuateRexSchemaMigrationVer3 : AutoReversingMigration
    {
        private readonly IMigrationManager _migrationManager;

        #region Ctor

        public QuateRexSchemaMigrationVer3(IMigrationManager migrationManager)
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
            if (!Schema.Table("Product").Column("IsPerishable").Exists())
            {
                // NotNullable needs the default here: existing product rows are filled with 0,
                // which reads as false, so the column can be added to a table that already holds
                // data.
                Alter.Table("Product")
                    .AddColumn("IsPerishable").AsBoolean().NotNullable().WithDefaultValue(0);
            }
            
            if (!Schema.Table("Product").Column("IsCashOnDelivery").Exists())
            {
                Alter.Table("Product")
                    .AddColumn("IsCashOnDelivery").AsBoolean().NotNullable().WithDefaultValue(0);
            }
        }
        
        #endregion
    }
}
