/*
 * Adds an integer PrescriptionRef column to both ShoppingCartItem and OrderItem, each only when it
 * is missing, and FluentMigrator derives Down by reversing the collected expressions.
 */
using FluentMigrator;

namespace Albelio.Data.Migrations
{
    [AlbelioMigration("2021/11/19 15:44:11:2551770", "New columns to extend QuateRex Advisor functionalities")]
    [SkipMigrationOnInstall]
    public class QuateRexSchemaMigrationVer6 : AutoReversingMigration
    {
        private readonly IMigrationManager _migrationManager;

        #region Ctor

        public QuateRexSchemaMigrationVer6(IMigrationManager migrationManager)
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
            if (!Schema.Table("ShoppingCartItem").Column("PrescriptionRef").Exists())
            {
                // NotNullable with default 0 gives every existing cart item a PrescriptionRef of
                // 0, so the column can be added to a non-empty table; the same holds for OrderItem
                // below.
                Alter.Table("ShoppingCartItem").AddColumn("PrescriptionRef").AsInt32().NotNullable().WithDefaultValue(0);
            }
            
            if (!Schema.Table("OrderItem").Column("PrescriptionRef").Exists())
            {
                Alter.Table("OrderItem").AddColumn("PrescriptionRef").AsInt32().NotNullable().WithDefaultValue(0);
            }
        }
        
        #endregion
    }
}
