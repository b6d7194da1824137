using Albelio.Core.Domain.VitalParameters;
using System;
using System.Collections.Generic;
using Albelio.Core;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    /// Standard parameters can be inserted and updated but not deleted here; they are looked up by
    /// numeric id or by an external key string. An external measurement is fetched by customer id
    /// together with its Guid, so a caller needs both values to find it.
    /// ConvertPerDayTimeToUserTime takes and returns time as a string, and serverTimeOnly is false
    /// unless the caller asks for server time.
    /// </summary>
    public interface IVitalParametersService
    {
        /// <summary>
        /// Converts time from local time to the interpretation of local, restricted to server time location
        /// </summary>
        /// <param name="paramPerDayTime">The param per day time</param>
        /// <param name="serverTimeOnly">Must be converted to server time</param>
        /// <returns>A string containing time</returns>
        string ConvertPerDayTimeToUserTime(string paramPerDayTime, bool serverTimeOnly = false);
        /// <summary>
        /// Gets all standard Params
        /// </summary>
        /// <returns>A list of Params</returns>
        List<VitalParametersStandardNomenclator> GetStandardParams();

        /// <summary>
        /// Gets all Params that are active
        /// </summary>
        /// <returns>A list of Params</returns>
        List<VitalParametersStandardNomenclator> GetActiveStandardParams();

        /// <summary>
        /// Gets a value indicating whether there exist active standard params
        /// </summary>
        /// <returns>True if any standard params are active, else not</returns>
        bool HasActiveStandardParams();

        /// <summary>
        /// Gets all standard parameters
        /// </summary>
        /// <param name="searchTerm">Search term</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Paged list of standard parameters</returns>
        IPagedList<VitalParametersStandardNomenclator> GetAllStandardParameters(string searchTerm = null,
            int pageIndex = 0, int pageSize = int.MaxValue);

        /// <summary>
        /// Inserts a standard param
        /// </summary>
        /// <param name="standardParam">A standard param</param>
        void InsertStandardParam(VitalParametersStandardNomenclator standardParam);

        /// <summary>
        /// Gets standard param by id
        /// </summary>
        /// <param name="paramId">The parameter identifier</param>
        /// <returns>A standard param</returns>
        VitalParametersStandardNomenclator GetStandardParamById(int paramId);

        /// <summary>
        /// Get standard param by external key
        /// </summary>
        /// <param name="externalKey">The external key</param>
        /// <returns>VitalParametersStandardNomenclator</returns>
        VitalParametersStandardNomenclator GetStandardParamByExternalKey(string externalKey);
        
        /// <summary>
        /// Gets the external measurement.
        /// </summary>
        /// <param name="customerId">The customer id</param>
        /// <param name="measurementGuid">The measurement identifier</param>
        /// <returns>AlulaMeasurement</returns>
        AlulaMeasurement GetExternalMeasurement(int customerId, Guid measurementGuid);
        
        /// <summary>
        /// Inserts the external measurement.
        /// </summary>
        /// <param name="measurement">The measurement.AlulaMeasurement</param>
        void InsertExternalMeasurement(AlulaMeasurement measurement);
        
        /// <summary>
        /// Updates the standard param.
        /// </summary>
        /// <param name="standardParam">The standard param.VitalParametersStandardNomenclator</param>
        void UpdateStandardParam(VitalParametersStandardNomenclator standardParam);
    }
}
