using System;
using System.Collections.Generic;
using Albelio.Core.Domain.VitalParameters;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    /// Reads and inserts customer vital parameter entries; this contract has no update or delete.
    /// Several methods take both a nullable standard parameter id and a nullable custom parameter
    /// id, so the caller chooses which kind of parameter to query by which id it fills in. The
    /// interval methods take nullable start and end dates. Single-entry lookups return one entry
    /// object rather than a list, and the download-id lookup is one of them.
    /// </summary>
    public interface ICustomerVitalParameterEntryService
    {
        /// <summary>
        /// Gets all customer vital parameters
        /// </summary>
        /// <param name="customerId">Customer identifier</param>
        /// <param name="standardParamId">standard vital parameter identifier</param>
        /// <param name="customParamId">custom vital parameter identifier</param>
        /// <returns>A list of customer vital parameter</returns>
        List<CustomerVitalParameterEntry> GetCustomerVitalParameterEntriesByCustomerIdForParameter(
            int customerId, int? standardParamId, int? customParamId);

        /// <summary>
        /// Inserts a customerVitalParameterEntry
        /// </summary>
        /// <param name="customerVitalParameterEntry">The customerVitalParameterEntry</param>
        void InsertCustomerVitalParameterEntry(CustomerVitalParameterEntry customerVitalParameterEntry);

        /// <summary>
        /// Gets the custom parameters entries on date
        /// </summary>
        /// <param name="id">The identifier</param>
        /// <param name="date">The date</param>
        /// <returns>List of customers vital parameter entries</returns>
        List<CustomerVitalParameterEntry> GetCustomerEntriesForCustomParameterOnDate(int id, DateTime date);
        
        /// <summary>
        /// Get custom parameter entries by interval
        /// </summary>
        /// <param name="customerId">Customer Id</param>
        /// <param name="vitalParameterId">Vital Parameter Id</param>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <returns>List of CustomerVitalParameterEntry</returns>
        List<CustomerVitalParameterEntry> GetCustomerEntriesForCustomParameterByDateInterval(int customerId, int vitalParameterId, DateTime? startDate, DateTime? endDate);

        /// <summary>
        /// Get standard parameter entries by interval
        /// </summary>
        /// <param name="customerId">Customer Id</param>
        /// <param name="vitalParameterId">Vital Parameter Id</param>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <returns>List of CustomerVitalParameterEntry</returns>
        List<CustomerVitalParameterEntry> GetCustomerEntriesForStandardParameterByDateInterval(int customerId, int vitalParameterId, DateTime? startDate, DateTime? endDate);

        /// <summary>
        /// Gets list of customer vital parameter entries
        /// </summary>
        /// <param name="id">Customer vital parameter id</param>
        /// <param name="date">The date</param>
        /// <returns>List of customers vital parameter entries</returns>
        List<CustomerVitalParameterEntry> GetCustomerVitalParameterEntriesByCustomerIdAndDate(int id, DateTime date);

        /// <summary>
        /// Gets the customers vital parameter entry by the download id
        /// </summary>
        /// <param name="downloadId">The downloadId</param>
        /// <returns>CustomerVitalParameterEntry</returns>
        CustomerVitalParameterEntry GetCustomerVitalParameterEntriesByDownloadId(int downloadId);

        /// <summary>
        /// Gets the last entry by customer identifier and vital parameter
        /// </summary>
        /// <param name="customerId">The customer id</param>
        /// <param name="standardParamId">The standard param id</param>
        /// <param name="customParamId">The custom param id</param>
        /// <returns>CustomerVitalParameterEntry</returns>
        CustomerVitalParameterEntry GetLastEntryByCustomerIdAndParameterId(int customerId, int? standardParamId, int? customParamId);
        
        /// <summary>
        /// Customer possesses all Parameter entries
        /// </summary>
        /// <param name="customerId">The customer identifier</param>
        /// <param name="standardParamId">The standard param id</param>
        /// <param name="customParamId">The custom param id</param>
        /// <returns>True or false</returns>
        bool CustomerHasParamEntries(int customerId, int? standardParamId, int? customParamId);

        /// <summary>
        /// Checks if entries for standard vital parameter exists
        /// </summary>
        /// <param name="paramId">Standard parameter id</param>
        /// <returns>True or false</returns>
        bool CheckCustomerEntriesForStandardParameterId(int paramId);

        /// <summary>
        /// Gets the custom parameters entries for a date
        /// </summary>
        /// <param name="date">The date</param>
        /// <returns>List of CustomerVitalParameterEntry</returns>
        List<CustomerVitalParameterEntry> GetCustomParametersEntriesForDate(DateTime date);
    }
}
