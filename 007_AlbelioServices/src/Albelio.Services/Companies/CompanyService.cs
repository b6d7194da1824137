/*
 * Looks up, lists, inserts and updates companies through an injected repository, and publishes an
 * event after each insert or update. Listing hides soft-deleted companies unless the caller asks
 * for them. Both write methods reject null before touching the repository. Each event is raised
 * only after the repository call returns, so if that call throws, no event is published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Companies;
using Albelio.Services.Events;

namespace Albelio.Services.Companies
{
    public class CompanyService : ICompanyService
    {
        private readonly IRepository<Company> _companyRepository;
        private readonly IEventPublisher _eventPublisher;

        public CompanyService(IRepository<Company> companyRepository,
            IEventPublisher eventPublisher)
        {
            _companyRepository = companyRepository;
            _eventPublisher = eventPublisher;
        }

        public IList<Company> GetAllCompanies(bool showDeleted = false)
        {
            var query = _companyRepository.Table;
            if (!showDeleted)
            {
                query = query.Where(x => !x.Deleted);
            }
            return query.ToList();
        }

        public Company GetCompanyById(int companyId)
        {
            // An id of zero is treated as "no company" and returns null without querying the
            // repository.
            if (companyId == 0) return null;
            return _companyRepository.GetById(companyId);
        }

        public void InsertCompany(Company company)
        {
            if (company == null)
                throw new ArgumentNullException("company");

            _companyRepository.Insert(company);

            // An event is published only for a company the repository has already accepted.
            _eventPublisher.EntityInserted(company);
        }

        public void UpdateCompany(Company company)
        {
            if (company == null)
                throw new ArgumentNullException("company");

            _companyRepository.Update(company);
            _eventPublisher.EntityUpdated(company);
        }
    }
}
