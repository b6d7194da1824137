/*
 * Creates the NegotiableOrderHistory table from its entity type, adds IsNegotiable to OrderItem
 * and adds GeneratedOrderNumber to Order. Every step is guarded by an existence check, so each
 * piece is added only when it is missing, and a partly applied schema can be completed by running
 * the migration again.
 */
using FluentMigrator;
using Albelio.Core.Domain.Orders;

namespace Albelio.Data.Migrations
{
    [AlbelioMigration("2021/08/27 13:00:11:2551770", "New tables and columns added for QuateRex custom functionalities")]
    [SkipMigrationOnInstall]
    public class QuateRexSchemaMigrationVer4 : AutoReversingMigration
    {
        private readonly IMigrationManager _migrationManager;

        #region Ctor

        public QuateRexSchemaMigrationVer4(IMigrationManager migrationManager)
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
            if (!Schema.Table(nameof(NegotiableOrderHistory)).Exists())
            {
                _migrationManager.BuildTable<NegotiableOrderHistory>(Create);
            }

            if (!Schema.Table("OrderItem").Column("IsNegotiable").Exists())
            {
                // Existing order items get 0, read as false, so the non-nullable column can be
                // added to a populated table.
                Alter.Table("OrderItem").AddColumn("IsNegotiable").AsBoolean().NotNullable().WithDefaultValue(0);
            }

            if (!Schema.Table("Order").Column("GeneratedOrderNumber").Exists())
            {
                // The string column is capped at 20 characters and carries a default, so rows
                // already in Order satisfy NotNullable.
                Alter.Table("Order").AddColumn("GeneratedOrderNumber").AsString(20).NotNullable().WithDefaultValue(0);
            }
        }
        
        #endregion
    }
}
