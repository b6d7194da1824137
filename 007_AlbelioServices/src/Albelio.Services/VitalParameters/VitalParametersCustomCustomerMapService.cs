/*
 * Reads and writes customer-specific vital parameter rows through one injected repository and
 * holds no other state. Writes pass straight to the repository. Reads filter the table by
 * customer, State flag, measurement window and weekday, name, or AddedToEmail flag. The two "for
 * today" lookups compare the current weekday name with the comma-separated Days text: one does it
 * in memory on the local date, the other inside the query on the UTC date.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.VitalParameters;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    ///     Vital Parameter Custom Customer Map Service
    /// </summary>
    public class VitalParametersCustomCustomerMapService : IVitalParametersCustomCustomerMapService
    {
        #region Fields
        /// <summary>
        /// The only data source; each method reads its Table or calls Insert or Update on it.
        /// </summary>
        private readonly IRepository<VitalParametersCustomCustomerMap> _vitalParameterCustomCustomerMapRepository;

        #endregion
        /// <summary>
        ///     Ctor
        /// </summary>
        /// <param name="vitalParameterCustomCustomerMapRepository"></param>
        public VitalParametersCustomCustomerMapService(IRepository<VitalParametersCustomCustomerMap> vitalParameterCustomCustomerMapRepository)
        {
            _vitalParameterCustomCustomerMapRepository = vitalParameterCustomCustomerMapRepository;
        }

        public void InsertCustomParameter(VitalParametersCustomCustomerMap model)
        {
            _vitalParameterCustomCustomerMapRepository.Insert(model);
        }

        public void UpdateCustomParameter(VitalParametersCustomCustomerMap model)
        {
            _vitalParameterCustomCustomerMapRepository.Update(model);

        }

        /// <summary>
        /// Rows with State true come first, newest LastEditedAt first, followed by rows with State
        /// false sorted by Name. Two separate queries keep the two orderings apart.
        /// </summary>
        public List<VitalParametersCustomCustomerMap> GetCustomParametersByCustomerId(int customerId, VitalParameterValueType? vitalParameterValueType = null)
        {
            var allParams = _vitalParameterCustomCustomerMapRepository.Table
                .Include(x => x.CreatedBy)
                .Include(x => x.LastEditedBy)
                .Where(x => x.CustomerId == customerId)
                .Where(x => x.State).OrderByDescending(x => x.LastEditedAt)
                .ToList();

            var prescribedParams = _vitalParameterCustomCustomerMapRepository.Table
                .Include(x => x.CreatedBy)
                .Include(x => x.LastEditedBy)
                .Where(x => x.CustomerId == customerId)
                .Where(x => !x.State).OrderBy(x => x.Name)
                .ToList();

            allParams.AddRange(prescribedParams);

            // This value-type filter runs in memory after both lists are loaded, so the result
            // keeps the State-true-then-false order. A null type keeps every row.
            if (vitalParameterValueType != null)
            {
                allParams = allParams.Where(x => x.ValueType == (int)vitalParameterValueType.Value).ToList();
            }

            return allParams.ToList();
        }

        /// <summary>
        /// Uses the local date. A row qualifies when it belongs to the customer, has State true, is
        /// MixedNumeric, and today falls between its truncated StartMeasurement and EndMeasurement
        /// dates, both ends included.
        /// </summary>
        public List<VitalParametersCustomCustomerMap> GetCustomParametersByCustomerIdForToday(int customerId)
        {
            var customParams = new List<VitalParametersCustomCustomerMap>();
            var todayDate = System.DateTime.Today;
            var today = todayDate.DayOfWeek.ToString();

            var allParams = _vitalParameterCustomCustomerMapRepository.Table
                .Where(x => x.CustomerId == customerId && x.State
               && x.ValueType == (int)VitalParameterValueType.MixedNumeric
               && DbFunctions.TruncateTime(x.StartMeasurement) <= todayDate
               && DbFunctions.TruncateTime(x.EndMeasurement) >= todayDate);


            // The query executes here, and the weekday test runs in memory on whole day names
            // split from Days. On a Wednesday, Days "Monday,Wednesday" matches, while "Mon,Wed"
            // does not, because DayOfWeek.ToString() gives the full English name.
            foreach (var param in allParams)
            {
                var listOfDays = param.Days.Split(',');

                if (listOfDays.Contains(today))
                {
                    customParams.Add(param);
                }
            }
            return customParams;
        }

        /// <summary>
        /// Unlike the per-customer version, this uses the UTC date and covers all customers and
        /// value types. It also loads Customer and tests Days with a substring Contains inside the
        /// query instead of splitting it.
        /// </summary>
        public List<VitalParametersCustomCustomerMap> GetAllCustomParametersForToday()
        {
            var utcNowDate = System.DateTime.UtcNow.Date;
            var today = utcNowDate.DayOfWeek.ToString();
            return _vitalParameterCustomCustomerMapRepository.Table.Include(x => x.Customer)
                .Where(x => x.State && x.Days.Contains(today) &&
                DbFunctions.TruncateTime(x.StartMeasurement) <= utcNowDate &&
                DbFunctions.TruncateTime(x.EndMeasurement) >= utcNowDate).ToList();
        }

        /// <summary>
        /// Names are compared case-insensitively by lowering both sides. A positive paramId
        /// excludes that row, so any match is a different row of the customer with the same name.
        /// Zero or less searches all rows.
        /// </summary>
        public VitalParametersCustomCustomerMap GetCustomParameterByCustomerIdAndName(int customerId, string vitalParameterName, int paramId = 0)
        {
            var result = _vitalParameterCustomCustomerMapRepository.Table;

            if (paramId > 0)
            {
               result = result.Where(x => x.Id != paramId);
            }

            return result.FirstOrDefault(x => x.CustomerId == customerId &&
            x.Name.ToLower().Equals(vitalParameterName.ToLower()));
        }

        public VitalParametersCustomCustomerMap GetCustomParameterById(int id)
        {
            return _vitalParameterCustomCustomerMapRepository.Table.FirstOrDefault(p => p.Id == id);
        }

        /// <summary>
        /// Selects rows whose AddedToEmail is false, whatever their State, ordered by CustomerId.
        /// </summary>
        public List<VitalParametersCustomCustomerMap> GetAllCustomParametersByAddedToEmail()
        {
            return _vitalParameterCustomCustomerMapRepository.Table.Where(x => x.AddedToEmail == false).OrderBy(x => x.CustomerId).ToList();
        }

        public List<VitalParametersCustomCustomerMap> GetAllCustomParameters()
        {
            return _vitalParameterCustomCustomerMapRepository.Table.Where(x => x.State).ToList();
        }
    }
}
