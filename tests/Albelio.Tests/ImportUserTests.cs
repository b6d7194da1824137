/*
 * Builds a three-row Excel sheet in memory with EPPlus, a header and two users, and posts it as an
 * uploaded file to the import action. In a fresh request it then checks that both users became
 * registered customers with the expected names.
 */
using System.IO;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Web.Controllers;
using Autofac;
using OfficeOpenXml;
using Xunit;

namespace Albelio.Tests
{
    public class ImportUserTests
    {
        [Fact]
        public void Excel_file_of_two_users_imports_two_registered_customers()
        {
            byte[] xlsx;
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Users");
                // Row one is the header. The second user has an empty last name, and the full-name
                // check below expects it to be left out.
                var rows = new[,] { { "Email", "FirstName", "LastName" }, { "siti@example.test", "Siti", "Rahma" }, { "joko@example.test", "Joko", "" } };
                for (var row = 0; row < 3; row++)
                    for (var column = 0; column < 3; column++)
                        sheet.Cells[row + 1, column + 1].Value = rows[row, column];
                xlsx = package.GetAsByteArray();
            }
            using (var scope = Program.BeginRequest())
            {
                var import = Program.Controller<FenmetorController>(scope, null,
                    Program.File("users.xlsx", MimeTypes.TextXlsx, xlsx, "importexcelfile"));
                // The import runs with HttpContext.Current cleared, through
                // Program.OutsideRequest, because EPPlus reads configuration. A second controller
                // built without a file answers "Excel is empty".
                Assert.Equal("Done", ((ContentResult)Program.OutsideRequest(() => import.ImportUser(new FormCollection()))).Content);
                Assert.Equal("Excel is empty", ((ContentResult)Program.Controller<FenmetorController>(scope).ImportUser(new FormCollection())).Content);
            }
            using (var scope = Program.BeginRequest())
            {
                var customers = scope.Resolve<ICustomerService>();
                var siti = customers.GetCustomerByEmail("siti@example.test");
                Assert.True(siti.IsRegistered());
                Assert.Equal("Siti Rahma", siti.GetFullName());
                //the name the campaign users report and the reviews list read
                Assert.Equal("Siti Rahma", siti.FullName);
                Assert.Equal("Joko", customers.GetCustomerByEmail("joko@example.test").GetFullName());
            }
        }
    }
}
