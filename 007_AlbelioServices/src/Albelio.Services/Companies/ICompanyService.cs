using System.Collections.Generic;
using Albelio.Core.Domain.Companies;

namespace Albelio.Services.Companies
{
    /// <summary>
    /// Company service interface
    /// </summary>
    public partial interface ICompanyService
    {
        /// <summary>
        /// Gets all companies
        /// </summary>
        /// <param name="showDeleted">A value indicating whether to show deleted companies</param>
        /// <returns>Companies</returns>
        IList<Company> GetAllCompanies(bool showDeleted = false);

        /// <summary>
        /// Gets a company
        /// </summary>
        /// <param name="companyId">Company identifier</param>
        /// <returns>Company</returns>
        Company GetCompanyById(int companyId);

        /// <summary>
        /// Inserts a company
        /// </summary>
        /// <param name="company">Company</param>
        void InsertCompany(Company company);

        /// <summary>
        /// Updates the company
        /// </summary>
        /// <param name="company">Company</param>
        void UpdateCompany(Company company);

    }
}
