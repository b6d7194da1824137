/*
 * Adds two nullable columns to Vendor, an integer ProductLimit and a boolean IsSubscriptionBased,
 * each skipped if it already exists.
 */
using FluentMigrator;

namespace Albelio.Data.Migrations
{
    [AlbelioMigration("2022/03/10 15:44:11:2551770", "New columns to extend QuateRex Vendor")]
    [SkipMigrationOnInstall]
    public class QuateRexSchemaMigrationVer7 : AutoReversingMigration
    {
        private readonly IMigrationManager _migrationManager;

        #region Ctor

        public QuateRexSchemaMigrationVer7(IMigrationManager migrationManager)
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
            if (!Schema.Table("Vendor").Column("ProductLimit").Exists())
            {
                // Because the column is nullable, it needs no default: existing vendor rows get
                // NULL, so code reading ProductLimit or IsSubscriptionBased must handle a missing
                // value.
                Alter.Table("Vendor").AddColumn("ProductLimit").AsInt32().Nullable();
            }
            
            if (!Schema.Table("Vendor").Column("IsSubscriptionBased").Exists())
            {
                Alter.Table("Vendor").AddColumn("IsSubscriptionBased").AsBoolean().Nullable();
            }
        }
        
        #endregion
    }
}
