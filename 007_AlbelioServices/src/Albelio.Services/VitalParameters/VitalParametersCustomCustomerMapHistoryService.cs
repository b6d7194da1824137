/*
 * Reads and writes custom vital-parameter map history records through a single injected generic
 * repository. The insert method and the lookup method both go through that same repository, with
 * no caching or extra state in between.
 */
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.VitalParameters;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    ///     Vital Parameter Custom Customer Map History Service
    /// </summary>
    public class VitalParametersCustomCustomerMapHistoryService : IVitalParametersCustomCustomerMapHistoryService
    {
        #region Fields
        /// <summary>
        /// Assigned once in the constructor and read by both methods.
        /// </summary>
        private readonly IRepository<VitalParametersCustomCustomerMapHistory> _vitalParametersCustomCustomerMapHistoryRepository;

        #endregion
        /// <summary>
        ///     Ctor
        /// </summary>
        /// <param name="vitalParametersCustomCustomerMapHistoryRepository"></param>
        public VitalParametersCustomCustomerMapHistoryService(IRepository<VitalParametersCustomCustomerMapHistory> vitalParametersCustomCustomerMapHistoryRepository)
        {
            _vitalParametersCustomCustomerMapHistoryRepository = vitalParametersCustomCustomerMapHistoryRepository;
        }

        public void InsertCustomParameterHistory(VitalParametersCustomCustomerMapHistory model)
        {
            // Hands the model to the repository unchanged; nothing here validates it or sets any
            // of its fields.
            _vitalParametersCustomCustomerMapHistoryRepository.Insert(model);
        }

        public List<VitalParametersCustomCustomerMapHistory> GetCustomParametersHistoryByParameterId(int customVitalParameterId)
        {
            // Compares the argument with VitalParameterCustomCustomerMapId and materialises the
            // matches with ToList, returning an empty list when none match; there is no OrderBy,
            // so the result order is whatever the repository yields.
            return _vitalParametersCustomCustomerMapHistoryRepository.Table.Where(x => x.VitalParameterCustomCustomerMapId == customVitalParameterId).ToList();
        }
    }
}
