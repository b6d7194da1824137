/*
 * Serves the standard vital parameter catalog and stored external measurements through two
 * repositories. It also converts daily time lists between UTC and the current user's time zone
 * using the date-time helper. Catalog methods list, page, search, fetch, insert and update
 * entries. Lookups return null for a zero id or empty key instead of querying, while inserts and
 * updates throw on a null argument. Time conversion holds no state and reads the clock on every
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Core.Domain.VitalParameters;
using Albelio.Services.Helpers;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    ///     Vital Parameter Service
    /// </summary>
    public class VitalParametersService : IVitalParametersService
    {
        #region Fields

        private readonly IRepository<VitalParametersStandardNomenclator> _vitalParametersStandardNomenclatorRepository;
        private readonly IRepository<AlulaMeasurement> _alulaMeasurementsRepository;
        /// <summary>
        /// Supplies the user's local time for ConvertPerDayTimeToUserTime.
        /// </summary>
        private readonly IDateTimeHelper _dateTimeHelper;

        #endregion Fields

        #region Ctor

        /// <summary>
        ///     Ctor
        /// </summary>
        /// <param name="vitalParametersStandardNomenclatorRepository"></param>
        public VitalParametersService(IRepository<VitalParametersStandardNomenclator> vitalParametersStandardNomenclatorRepository, IDateTimeHelper dateTimeHelper,
            IRepository<AlulaMeasurement> alulaMeasurementsRepository)
        {
            _vitalParametersStandardNomenclatorRepository = vitalParametersStandardNomenclatorRepository;
            _dateTimeHelper = dateTimeHelper;
            _alulaMeasurementsRepository = alulaMeasurementsRepository;
        }

        #endregion Ctor

        /// <summary>
        /// Takes comma-separated "HH:mm" times and shifts each by the current offset between user
        /// time and UTC, or by its negative when serverTimeOnly is true. It returns them
        /// comma-joined in the same format. Null or empty input gives an empty string; an entry
        /// without ':' or with non-numeric parts throws.
        /// </summary>
        public string ConvertPerDayTimeToUserTime(string paramPerDayTime, bool serverTimeOnly = false)
        {
            var convertedPerDayTimes = new List<string>();

            if (!string.IsNullOrEmpty(paramPerDayTime))
            {
                var splitPerDayTimes = paramPerDayTime.Split(',');

                foreach (var time in splitPerDayTimes)
                {
                    var hours = double.Parse(time.Split(':')[0]);

                    var minutes = double.Parse(time.Split(':')[1]);

                    var utcNow = DateTime.UtcNow;

                    var currentUserTime = _dateTimeHelper.ConvertToUserTime(utcNow, DateTimeKind.Utc);

                    // The offset is measured from UtcNow for each entry. For a user at UTC+2,
                    // "08:30" gives midnight plus 2 + 8 hours and 30 minutes, which is "10:30".
                    // With serverTimeOnly the offset is -2, giving "06:30".
                    var difference = (serverTimeOnly ? utcNow - currentUserTime : currentUserTime - utcNow).TotalHours;

                    // Building from today's midnight lets the result roll over the day boundary
                    // while only the clock part is kept. For example, "23:00" at +2 becomes
                    // "01:00", and "01:00" at -2 becomes "23:00".
                    var convPerDayTime = DateTime.Today.AddHours(difference + hours);

                    convPerDayTime = convPerDayTime.AddMinutes(minutes);

                    convertedPerDayTimes.Add(convPerDayTime.ToString("HH:mm", CultureInfo.InvariantCulture));
                }
            }
            return string.Join(",", convertedPerDayTimes);
        }

        public List<VitalParametersStandardNomenclator> GetStandardParams()
        {
            return _vitalParametersStandardNomenclatorRepository.Table.ToList();
        }

        public List<VitalParametersStandardNomenclator> GetActiveStandardParams()
        {
            return _vitalParametersStandardNomenclatorRepository.Table.Where(x => x.Status).ToList();
        }

        public bool HasActiveStandardParams()
        {
            return _vitalParametersStandardNomenclatorRepository.Table.Where(x => x.Status).Any();
        }

        /// <summary>
        /// A null or empty search term returns every entry; otherwise Name must contain the term.
        /// The default page size of int.MaxValue yields everything in one page.
        /// </summary>
        public IPagedList<VitalParametersStandardNomenclator> GetAllStandardParameters(string searchTerm = null,
            int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _vitalParametersStandardNomenclatorRepository.Table;
            if (!string.IsNullOrEmpty(searchTerm))
            {
                query = query.Where(c => c.Name.Contains(searchTerm));
            }

            // Ordering by Id gives the pages a fixed order.
            query = query.OrderBy(c => c.Id);

            return new PagedList<VitalParametersStandardNomenclator>(query, pageIndex, pageSize);
        }

        public void InsertStandardParam(VitalParametersStandardNomenclator standardParam)
        {
            if (standardParam == null)
            {
                throw new ArgumentNullException("standardParam");
            }

            _vitalParametersStandardNomenclatorRepository.Insert(standardParam);
        }

        /// <summary>
        /// Id 0 returns null without a database call.
        /// </summary>
        public VitalParametersStandardNomenclator GetStandardParamById(int paramId)
        {
            if (paramId == 0)
            {
                return null;
            }

            return _vitalParametersStandardNomenclatorRepository.Table.Where(c => c.Id == paramId).FirstOrDefault();
        }

        /// <summary>
        /// A null or empty key returns null; otherwise ExternalKey must match the key exactly.
        /// </summary>
        public VitalParametersStandardNomenclator GetStandardParamByExternalKey(string externalKey)
        {
            if (string.IsNullOrEmpty(externalKey))
            {
                return null;
            }

            return _vitalParametersStandardNomenclatorRepository.Table.FirstOrDefault(x => x.ExternalKey.Equals(externalKey));
        }

        /// <summary>
        /// Customer id 0 returns null; otherwise a measurement must match both the customer and the
        /// GUID.
        /// </summary>
        public AlulaMeasurement GetExternalMeasurement(int customerId, Guid measurementGuid)
        {
            if (customerId == 0)
            {
                return null;
            }

            return _alulaMeasurementsRepository.Table.FirstOrDefault(x => x.CustomerId == customerId && x.MeasurementGuid.Equals(measurementGuid));
        }

        public void InsertExternalMeasurement(AlulaMeasurement measurement)
        {
            if (measurement == null)
            {
                throw new ArgumentNullException("measurement");
            }

            _alulaMeasurementsRepository.Insert(measurement);
        }

        public void UpdateStandardParam(VitalParametersStandardNomenclator standardParam)
        {
            if (standardParam == null)
            {
                throw new ArgumentNullException("standardParam");
            }

            _vitalParametersStandardNomenclatorRepository.Update(standardParam);
        }
    }
}
