using Albelio.Core.Domain.VitalParameters;
using System.Collections.Generic;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    /// Has insert and update for a customer's custom parameters but no delete, so a parameter is
    /// changed rather than removed through this contract. In the name lookup, paramId defaults to 0
    /// when the caller does not pass one. Leaving the value type null in
    /// GetCustomParametersByCustomerId applies no filter on that type.
    /// </summary>
    public interface IVitalParametersCustomCustomerMapService
    {
        /// <summary>
        /// Inserts a parameter for a customer
        /// </summary>
        /// <param name="model">The model</param>
        void InsertCustomParameter(VitalParametersCustomCustomerMap model);

        /// <summary>
        /// Updates custom parameter for a customer
        /// </summary>
        /// <param name="model">The model</param>
        void UpdateCustomParameter(VitalParametersCustomCustomerMap model);

        /// <summary>
        /// Gets a list of custom parameters by the customer id
        /// </summary>
        /// <param name="customerId">Customer customerId</param>
        /// <param name="vitalParameterValueType">VitalParameterValueType</param>
        /// <returns>A list of the parameters</returns>
        List<VitalParametersCustomCustomerMap> GetCustomParametersByCustomerId(int customerId, VitalParameterValueType? vitalParameterValueType = null);

        /// <summary>
        /// Gets a list of custom parameters by the customer id for today
        /// </summary>
        /// <param name="customerId">Customer customerId</param>
        /// <returns>A list of the parameters</returns>
        List<VitalParametersCustomCustomerMap> GetCustomParametersByCustomerIdForToday(int customerId);

        /// <summary>
        /// Gets all measured parameters for today
        /// </summary>
        /// <returns>A list of measured parameters for today</returns>
        List<VitalParametersCustomCustomerMap> GetAllCustomParametersForToday();

        /// <summary>
        /// Gets the custom parameter by customer id and name
        /// </summary>
        /// <param name="customerId">The customer id</param>
        /// <param name="vitalParameterName">The vital parameter name</param>
        /// <param name="paramId">The parameter id</param>
        /// <returns>A custom parameter</returns>
        VitalParametersCustomCustomerMap GetCustomParameterByCustomerIdAndName(int customerId, string vitalParameterName, int paramId = 0);

        /// <summary>
        /// Gets a measured parameter by id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>An instance of the VitalParametersCustomCustomerMap class</returns>
        VitalParametersCustomCustomerMap GetCustomParameterById(int id);

        /// <summary>
        /// Gets all measured parameters
        /// </summary>
        /// <returns>A list of measured parameters</returns>
        List<VitalParametersCustomCustomerMap> GetAllCustomParametersByAddedToEmail();

        /// <summary>
        /// GetS all measured parameters
        /// </summary>
        /// <returns>List of measured parameters</returns>
        List<VitalParametersCustomCustomerMap> GetAllCustomParameters();
    }
}
