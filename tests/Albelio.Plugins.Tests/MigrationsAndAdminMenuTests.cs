/*
 * Checks two effects of host start-up: that the migrations create the listed tables and columns in
 * a fresh SQLite file, and that the admin menu places the Web API frontend entry before the local
 * plugins entry. The first test points the host at a temporary database file, starts it by
 * creating a client, then reads the schema back through a separate connection.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Albelio.Plugins.Tests;

/// <summary>
/// The migrations of part 004 and the admin menu entry of the Web API frontend (002), as the host runs them
/// </summary>
public class MigrationsAndAdminMenuTests
{
    [Fact]
    public void The_migrations_build_their_tables_and_columns_in_the_SQLite_file_at_start()
    {
        // A new GUID per run gives each test its own empty database file.
        var file = Path.Combine(Path.GetTempPath(), $"albelio-{Guid.NewGuid():N}.sqlite");
        using (var host = new Host().WithWebHostBuilder(builder => builder.UseSetting("DataConnectionString", $"Data Source={file}")))
            host.CreateClient();

        var columns = new List<string>();
        using (var connection = new SqliteConnection($"Data Source={file}"))
        {
            connection.Open();
            using var command = new SqliteCommand("select m.name || '.' || p.name from sqlite_master m join pragma_table_info(m.name) p where m.type = 'table'", connection);
            using var reader = command.ExecuteReader();
            while (reader.Read())
                columns.Add(reader.GetString(0));
        }
        // Pooled connections keep the file open, so the pools are cleared before the file is
        // deleted.
        SqliteConnection.ClearAllPools();
        File.Delete(file);

        foreach (var column in new[] { "OtpRecord.Id", "Area.Id", "City.Id", "Region.Id", "NegotiableOrderHistory.Id", "Product.IsPerishable",
                     "Product.IsCashOnDelivery", "OrderItem.IsNegotiable", "Order.GeneratedOrderNumber", "Vendor.SystemName",
                     "CustomerAttribute.FormGroupName", "CustomerAttribute.FormStepId", "VendorAttribute.FormGroupName", "VendorAttribute.FormStepId",
                     "ShoppingCartItem.PrescriptionRef", "OrderItem.PrescriptionRef", "Vendor.ProductLimit", "Vendor.IsSubscriptionBased" })
            Assert.Contains(column, columns);
    }

    [Fact]
    public async Task The_web_api_frontend_entry_stands_before_local_plugins_in_the_admin_menu()
    {
        using var host = new Host();
        var menu = await host.CreateClient().GetStringAsync("/Admin/Home");
        var entry = menu.IndexOf("data-system-name=\"Misc.WebApi.Frontend\"", StringComparison.Ordinal);
        // InRange from 0 fails both when the entry is missing, since IndexOf then gives -1, and
        // when it lies after the local plugins entry.
        Assert.InRange(entry, 0, menu.IndexOf("data-system-name=\"Local plugins\"", StringComparison.Ordinal));
        Assert.Contains("Web API frontend", menu);
    }
}
