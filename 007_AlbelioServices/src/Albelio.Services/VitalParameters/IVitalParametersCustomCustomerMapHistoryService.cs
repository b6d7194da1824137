using Albelio.Core.Domain.VitalParameters;
using System.Collections.Generic;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    /// Offers only insert and a read by custom parameter id, with no update or delete. Through this
    /// contract, history rows can only be added and then listed.
    /// </summary>
    public interface IVitalParametersCustomCustomerMapHistoryService
    {
        /// <summary>
        /// Inserts a parameter history
        /// </summary>
        /// <param name="model">The history model</param>
        void InsertCustomParameterHistory(VitalParametersCustomCustomerMapHistory model);

        /// <summary>
        /// Gets a list of parameters history by custom parameter id
        /// </summary>
        /// <param name="customVitalParameterId">Custom vital parameter id</param>
        /// <returns>A list of parameters history</returns>
        List<VitalParametersCustomCustomerMapHistory> GetCustomParametersHistoryByParameterId(int customVitalParameterId);
    }
}
