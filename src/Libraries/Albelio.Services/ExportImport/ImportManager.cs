/*
 * Imports customers from the first worksheet of an XLSX stream. Columns are found by the names in
 * the header row, and each later row that has an email either updates the customer with that email
 * or creates an active, registered one. Both new and existing customers then get FirstName and
 * LastName from the row, set on the entity and saved again as generic attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using OfficeOpenXml;

namespace Albelio.Services.ExportImport
{
    /// <summary>
    /// Import manager
    /// </summary>
    public partial class ImportManager : IImportManager
    {
        private readonly ICustomerService _customerService;
        private readonly IGenericAttributeService _genericAttributeService;

        public ImportManager(ICustomerService customerService, IGenericAttributeService genericAttributeService)
        {
            this._customerService = customerService;
            this._genericAttributeService = genericAttributeService;
        }

        public virtual void ImportUserFromXlsx(Stream stream)
        {
            using (var xlPackage = new ExcelPackage(stream))
            {
                var worksheet = xlPackage.Workbook.Worksheets.FirstOrDefault();
                // Dimension is null for a sheet with no cells, so an empty workbook and an empty
                // first sheet both end here.
                if (worksheet?.Dimension == null)
                    throw new ArgumentException("No worksheet found");

                //the columns by the names of the header row
                var columns = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
                for (var column = 1; column <= worksheet.Dimension.End.Column; column++)
                {
                    var name = worksheet.Cells[1, column].Text.Trim();
                    // Headers are trimmed and matched case-insensitively, so " email " finds
                    // Email; blank headers are skipped, and a repeated name keeps its first
                    // column.
                    if (name.Length > 0 && !columns.ContainsKey(name))
                        columns.Add(name, column);
                }
                if (!columns.ContainsKey("Email"))
                    throw new ArgumentException("The header row has no Email column");
                // Returns the trimmed text of a cell, or "" when the sheet lacks that column, so a
                // sheet with no FirstName column clears the first name of every imported customer.
                string Cell(int row, string name) => columns.TryGetValue(name, out var column) ? worksheet.Cells[row, column].Text.Trim() : "";

                // Looked up once before the loop; every customer created below gets this role.
                var registered = _customerService.GetCustomerRoleBySystemName(SystemCustomerRoleNames.Registered);
                for (var row = 2; row <= worksheet.Dimension.End.Row; row++)
                {
                    var email = Cell(row, "Email");
                    // Rows with a blank email are skipped, not rejected.
                    if (string.IsNullOrEmpty(email))
                        continue;

                    // The trimmed email is the only key: a match updates that customer instead of
                    // creating a second one.
                    var customer = _customerService.GetCustomerByEmail(email);
                    if (customer == null)
                    {
                        // A new customer uses its email as its username too.
                        customer = new Customer
                        {
                            CustomerGuid = Guid.NewGuid(), Email = email, Username = email, Active = true, CreatedOnUtc = DateTime.UtcNow
                        };
                        customer.CustomerRoles.Add(registered);
                        // Inserted first and then updated below with its names, so a new customer
                        // is written twice.
                        _customerService.InsertCustomer(customer);
                    }
                    customer.FirstName = Cell(row, "FirstName");
                    customer.LastName = Cell(row, "LastName");
                    _customerService.UpdateCustomer(customer);
                    _genericAttributeService.SaveAttribute(customer, SystemCustomerAttributeNames.FirstName, Cell(row, "FirstName"));
                    _genericAttributeService.SaveAttribute(customer, SystemCustomerAttributeNames.LastName, Cell(row, "LastName"));
                }
            }
        }
    }
}
