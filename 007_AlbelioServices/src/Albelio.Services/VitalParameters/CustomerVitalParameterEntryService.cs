/*
 * Reads and adds customer vital-parameter entries through one repository, building LINQ queries on
 * its Table and running them with ToList, FirstOrDefault or Any. Three methods share one filter:
 * they start from one customer's entries, then match on the custom mapping id when one is given,
 * and otherwise on the standard parameter id. Day lookups either use a range on MeasuredOnUtc that
 * includes the start time and excludes the time one day later, or compare CreatedOnUtc with
 * DbFunctions.TruncateTime, which Entity Framework translates for the database. The only write is
 * Insert, which rejects a null entry.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.VitalParameters;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    /// Customer Vital parameter service
    /// </summary>
    public partial class CustomerVitalParameterEntryService : ICustomerVitalParameterEntryService
    {
        #region Fields
        /// <summary>
        /// Sole data source; every query in the class starts from its Table, so filtering happens
        /// in the database until ToList, FirstOrDefault or Any runs.
        /// </summary>
        private readonly IRepository<CustomerVitalParameterEntry> _customerVitalParameterEntryRepository;
        #endregion

        #region Ctor
        public CustomerVitalParameterEntryService(IRepository<CustomerVitalParameterEntry> customerVitalParameterEntryRepository)
        {
            this._customerVitalParameterEntryRepository = customerVitalParameterEntryRepository;
        }
        #endregion

        public List<CustomerVitalParameterEntry> GetCustomerVitalParameterEntriesByCustomerIdForParameter(int customerId, int? standardParamId, int? customParamId)
        {
            var customerVitalParameterEntries = _customerVitalParameterEntryRepository.Table
                .Where(c => c.CustomerId == customerId);

            // A non-null customParamId takes precedence and standardParamId is then ignored; only
            // when customParamId is null does the standard id become the filter.
            if (customParamId != null)
            {
                customerVitalParameterEntries = customerVitalParameterEntries
                    .Where(c => c.VitalParametersCustomCustomerMapId == customParamId);
            }
            else
            {
                customerVitalParameterEntries = customerVitalParameterEntries
                    .Where(c => c.VitalParameterStandardId == standardParamId);
            }

            // Include loads each entry's Download in the same query, so callers can read it
            // without another round trip after ToList.
            return customerVitalParameterEntries
                .Include(c => c.Download).ToList();
        }

        public List<CustomerVitalParameterEntry> GetCustomerEntriesForCustomParameterOnDate(int id, DateTime date)
        {
            // The range includes date and excludes nextDay. If date is midnight, this covers that
            // calendar day, for example 00:00 up to but not including 00:00 of the following day.
            // If date carries a time such as 15:00, the window runs 24 hours from 15:00 instead.
            var nextDay = date.AddDays(1);
            return _customerVitalParameterEntryRepository.Table
                .Where(e => e.VitalParametersCustomCustomerMapId == id &&
                            e.MeasuredOnUtc >= date && e.MeasuredOnUtc < nextDay)
                .ToList();
        }

        /// <summary>
        /// Gets a customer vital parameter entry by customer id for a certain day
        /// </summary>
        /// <param name="id">Customer ID</param>
        public List<CustomerVitalParameterEntry> GetCustomerVitalParameterEntriesByCustomerIdAndDate(int id, DateTime date)
        {
            var nextDay = date.AddDays(1);
            // Both navigation properties are loaded because an entry may refer to a standard
            // parameter or to a custom mapping; the one not set simply loads nothing.
            return _customerVitalParameterEntryRepository.Table.Where(e => e.CustomerId == id && e.MeasuredOnUtc >= date && e.MeasuredOnUtc < nextDay)
                .Include(e => e.VitalParameterStandard)
                .Include(e => e.VitalParametersCustomCustomerMap)
                .ToList();
        }

        /// <summary>
        /// Gets a customer vital parameter entry by customer download id
        /// </summary>
        /// <param name="downloadId">Download ID</param>
        public CustomerVitalParameterEntry GetCustomerVitalParameterEntriesByDownloadId(int downloadId)
        {
            // Returns null when no entry has this download id. With several matches, which one is
            // returned is not fixed, because the query has no ordering.
            return _customerVitalParameterEntryRepository.Table.FirstOrDefault(x => x.DownloadId == downloadId);
        }

        public CustomerVitalParameterEntry GetLastEntryByCustomerIdAndParameterId(int customerId, int? standardParamId, int? customParamId)
        {
            var customerVitalParameterEntries = _customerVitalParameterEntryRepository.Table
                .Where(c => c.CustomerId == customerId);

            if (customParamId != null)
            {
                customerVitalParameterEntries = customerVitalParameterEntries
                    .Where(c => c.VitalParametersCustomCustomerMapId == customParamId);
            }
            else
            {
                customerVitalParameterEntries = customerVitalParameterEntries
                    .Where(c => c.VitalParameterStandardId == standardParamId);
            }

            // Newest first by MeasuredOnUtc, so the first row is the latest measurement; null when
            // the customer has no entry for the parameter.
            return customerVitalParameterEntries.OrderByDescending(c => c.MeasuredOnUtc).FirstOrDefault();
        }

        public bool CustomerHasParamEntries(int customerId, int? standardParamId, int? customParamId)
        {
            var customerVitalParameterEntries = _customerVitalParameterEntryRepository.Table
                .Where(c => c.CustomerId == customerId);

            if (customParamId != null)
            {
                customerVitalParameterEntries = customerVitalParameterEntries
                    .Where(c => c.VitalParametersCustomCustomerMapId == customParamId);
            }
            else
            {
                customerVitalParameterEntries = customerVitalParameterEntries
                    .Where(c => c.VitalParameterStandardId == standardParamId);
            }

            // Any becomes an existence check in the database, so no entries are loaded.
            return customerVitalParameterEntries.Any();
        }

        public bool CheckCustomerEntriesForStandardParameterId(int paramId)
        {
            // Checks entries of all customers, not just one, for the given standard parameter.
            return _customerVitalParameterEntryRepository.Table.Any(x => x.VitalParameterStandardId == paramId);
        }

        public void InsertCustomerVitalParameterEntry(CustomerVitalParameterEntry customerVitalParameterEntry)
        {
            if (customerVitalParameterEntry == null)
                throw new ArgumentNullException("customerVitalParameterEntry");

            _customerVitalParameterEntryRepository.Insert(customerVitalParameterEntry);
        }

        public List<CustomerVitalParameterEntry> GetCustomerEntriesForCustomParameterByDateInterval(int customerId, int vitalParameterId, DateTime? startDate, DateTime? endDate)
        {
            var customParameterEntries = _customerVitalParameterEntryRepository.Table
                .Where(x => x.CustomerId == customerId && x.VitalParametersCustomCustomerMapId == vitalParameterId);

            // Each bound is optional and applied on its own. Both sides are truncated to the date,
            // so bounds are whole, inclusive days. A startDate of 18:00 still includes an entry
            // created at 09:00 that day. The filter uses CreatedOnUtc, not MeasuredOnUtc.
            if (startDate.HasValue)
            {
                customParameterEntries = customParameterEntries
                    .Where(x => DbFunctions.TruncateTime(x.CreatedOnUtc) >= DbFunctions.TruncateTime(startDate));
            }

            if (endDate.HasValue)
            {
                customParameterEntries = customParameterEntries
                    .Where(x => DbFunctions.TruncateTime(x.CreatedOnUtc) <= DbFunctions.TruncateTime(endDate));
            }

            return customParameterEntries.ToList();
        }

        /// <summary>
        /// Same as the custom-parameter interval query, but matches on VitalParameterStandardId.
        /// </summary>
        public List<CustomerVitalParameterEntry> GetCustomerEntriesForStandardParameterByDateInterval(int customerId, int vitalParameterId, DateTime? startDate, DateTime? endDate)
        {
            var standardParameterEntries = _customerVitalParameterEntryRepository.Table
                .Where(x => x.CustomerId == customerId && x.VitalParameterStandardId == vitalParameterId);

            if (startDate.HasValue)
            {
                standardParameterEntries = standardParameterEntries
                    .Where(x => DbFunctions.TruncateTime(x.CreatedOnUtc) >= DbFunctions.TruncateTime(startDate));
            }

            if (endDate.HasValue)
            {
                standardParameterEntries = standardParameterEntries
                    .Where(x => DbFunctions.TruncateTime(x.CreatedOnUtc) <= DbFunctions.TruncateTime(endDate));
            }

            return standardParameterEntries.ToList();
        }

        public List<CustomerVitalParameterEntry> GetCustomParametersEntriesForDate(DateTime date)
        {
            // Returns every customer's custom-parameter entries created on the calendar day of
            // date, ignoring time of day on both sides; standard-parameter entries are excluded by
            // the null check.
            return _customerVitalParameterEntryRepository.Table
                .Where(x => x.VitalParametersCustomCustomerMapId != null
                    && (DbFunctions.TruncateTime(x.CreatedOnUtc) == DbFunctions.TruncateTime(date)))
                .ToList();
        }
    }
}
