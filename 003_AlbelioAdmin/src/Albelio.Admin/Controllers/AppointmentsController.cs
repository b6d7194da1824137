/*
 * Serves admin dashboard charts of consultation statistics. Each of three child actions renders a
 * partial view, and each paired GET action returns a JSON list of Date and Value points for a
 * chosen period. The Load actions split the period into consecutive buckets of hours, days, weeks
 * or months and query a count and a cost total per bucket. They then emit either the count or the
 * total as a string, depending on type. Overall appointments go through a private helper over
 * GetAllConsultations, while finished and future ones are counted by status through the doctor
 * service, and every action first checks the ManageCustomers permission.
 */
using Albelio.Core;
using Albelio.Core.Domain.Doctor;
using Albelio.Services.Configuration;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Services.Doctors;
using System.Globalization;
using Albelio.Services.Common;
using Albelio.Services.Catalog;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// Holds only injected services and no per-request state, so each action builds its points from
    /// the clock, the working language and service queries alone.
    /// </summary>
    public class AppointmentsController : BaseAdminController
    {
        #region Fields

        /// <summary>
        /// Supplies the working language, whose Id picks the culture for month and weekday labels.
        /// </summary>
        private readonly IWorkContext _workContext;
        private readonly IPermissionService _permissionService;
        /// <summary>
        /// Gives the current time zone for the invalid-start check and converts local bucket edges
        /// to UTC in the helper.
        /// </summary>
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly IDoctorService _doctorService;
        private readonly ILocalizationService _localizationService;
        private readonly IPriceFormatter _priceFormatter;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// All services arrive through the constructor and are stored as is, with no null checks
        /// here.
        /// </summary>
        public AppointmentsController(IWorkContext workContext, IPermissionService permissionService,
            IDateTimeHelper dateTimeHelper, IDoctorService doctorService, ILocalizationService localizationService,
            IPriceFormatter priceFormatter)
        {
            _workContext = workContext;
            _permissionService = permissionService;
            _dateTimeHelper = dateTimeHelper;
            _doctorService = doctorService;
            _localizationService = localizationService;
            _priceFormatter = priceFormatter;
        }

        #endregion Constructors
        #region Utilities

        /// <summary>
        /// Converts both local edges to UTC and queries consultations in that range through
        /// GetAllConsultations, leaving the other filters at null, zero or false. It then pairs the
        /// result's TotalCount with the sum of FinalCost over the returned rows. One bucket's end
        /// edge is the next bucket's start, so whether a consultation exactly on a boundary counts
        /// once or twice depends on how GetAllConsultations compares its range.
        /// </summary>
        private KeyValuePair<int, decimal> GetConsultationCountAndValueForPeriod(DateTime startDate, DateTime endDate)
        {
            var startDateUtc = _dateTimeHelper.ConvertToUtcTime(startDate, DateTimeKind.Local);
            var endDateUtc = _dateTimeHelper.ConvertToUtcTime(endDate, DateTimeKind.Local);

            var consultations = _doctorService.GetAllConsultations(null, null, startDateUtc, endDateUtc,
                0, 0, decimal.Zero, false, true, null, null, null, null, 0, int.MaxValue, null);

            return new KeyValuePair<int, decimal>(consultations.TotalCount, consultations.Sum(x => x.FinalCost));
        }

        #endregion

        #region Methods
        #region Apointment statistics
        /// <summary>
        /// Renders the chart container; as a child action it cannot be requested directly, and
        /// without permission it renders nothing.
        /// </summary>
        [ChildActionOnly]
        public ActionResult AppointmentStatistics()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCustomers))
                return Content("");

            return PartialView();
        }

        /// <summary>
        /// A missing or unknown period falls through to the week branch, and any type other than
        /// quantity yields the cost total instead of the count.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Get)]
        public ActionResult LoadAppointmentStatistics(string period, string type)
        {
            // A denied request gets an empty text body rather than a JSON array, so the chart
            // script receives no points.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCustomers))
                return Content("");

            var result = new List<object>();
            // The time zone only decides whether the start instant is valid; bucket edges
            // themselves are built from the server clock through DateTime.Now.
            var timeZone = _dateTimeHelper.CurrentTimeZone;

            var date = DateTime.Now;
            // Language Id 1 selects en-US and any other Id selects ro-RO; this culture formats
            // month and weekday names in labels.
            string defaultCultureCode = _workContext.WorkingLanguage.Id == 1 ? "en-US" : "ro-RO";
            CultureInfo ci = CultureInfo.CreateSpecificCulture(defaultCultureCode);
            switch (period)
            {
                case "year":
                    //year statistics
                    date = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0);
                    // If the start lies in a skipped daylight-saving gap of the current time zone,
                    // no buckets are added and an empty array is returned.
                    if (!timeZone.IsInvalidTime(date))
                    {
                        //ensure it's started from the first day of year
                        for (int i = 1; i <= DateTime.Now.Month; i++)
                        {
                            // One bucket per month from January through the current month, so in
                            // May the loop runs five times, each label being the short month name
                            // and year.
                            var countAndValue = GetConsultationCountAndValueForPeriod(date, date.AddMonths(1));
                            // The count is written as is; the cost total uses 0.##, so 150.50
                            // becomes 150.5 and 200 stays 200, with the current thread culture's
                            // decimal separator.
                            string data = type == "quantity"
                                ? countAndValue.Key.ToString()
                                : countAndValue.Value.ToString("0.##");

                            result.Add(new
                            {
                                Date = date.Date.ToString("MMM yyyy", ci),
                                Value = data
                            });
                            // Advancing from the bucket start keeps every bucket on the 1st, since
                            // AddMonths from a 1st always lands on a 1st.
                            date = date.AddMonths(1);
                        }
                    }
                    break;

                case "month":
                    //month statistics
                    date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
                    if (!timeZone.IsInvalidTime(date))
                    {
                        // Weeks are numbered as ceil(DayOfYear / 7) for today and for the first of
                        // the month, and their difference plus one gives the number of seven-day
                        // buckets from the 1st. For example, on March 10 of a non-leap year today
                        // is day 69, week 10, and March 1 is day 60, week 9. That gives two
                        // buckets, March 1 to 8 and March 8 to 15.
                        var nowWeek = (int)Math.Ceiling((DateTime.Now.DayOfYear / 7d));
                        var monthStartWeek = (int)Math.Ceiling((date.DayOfYear / 7d));
                        var weeksCount = nowWeek - monthStartWeek + 1;
                        //ensure it's started from the first day of month
                        for (int i = 1; i <= weeksCount; i++)
                        {
                            // Each bucket spans seven days from its start, so the last one can
                            // reach past today or into the next month.
                            var countAndValue = GetConsultationCountAndValueForPeriod(date, date.AddDays(7));
                            string data = type == "quantity"
                                ? countAndValue.Key.ToString()
                                : countAndValue.Value.ToString("0.##");

                            // Labels are the localized Week resource followed by the bucket's
                            // ordinal, starting at 1.
                            result.Add(new
                            {
                                Date = _localizationService.GetResource("Admin.AppointmentsReport.AppointmentStatistics.Week") + " " + i.ToString(),
                                Value = data
                            });
                            date = date.AddDays(7);
                        }
                    }
                    break;

                case "today":
                    //day statistics
                    date = DateTime.Today;
                    if (!timeZone.IsInvalidTime(date))
                    {
                        // One hourly bucket per hour from midnight through the current hour
                        // inclusive, so at 14:20 there are fifteen points, 00:00 through 14:00.
                        for (int i = 0; i <= DateTime.Now.Hour; i++)
                        {
                            var countAndValue = GetConsultationCountAndValueForPeriod(date, date.AddHours(1));
                            string data = type == "quantity"
                                ? countAndValue.Key.ToString()
                                : countAndValue.Value.ToString("0.##");

                            result.Add(new
                            {
                                Date = date.ToString("HH:mm"),
                                Value = data
                            });
                            date = date.AddHours(1);
                        }
                    }
                    break;

                case "week":
                default:
                    //7 days
                    var limit = 7;
                    // Counts days since Monday. DayOfWeek counts Sunday as 0, so Monday gives (7 +
                    // 0) % 7 = 0, Wednesday (7 + 2) % 7 = 2 and Sunday (7 - 1) % 7 = 6. The start
                    // then moves back that many days to Monday midnight.
                    int thisWeekLimit = (limit + ((int)DateTime.Now.DayOfWeek - 1)) % 7;
                    date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).AddDays(-thisWeekLimit);
                    if (!timeZone.IsInvalidTime(date))
                    {
                        // Runs thisWeekLimit + 1 times, one daily bucket from Monday through
                        // today, so on Wednesday there are three points.
                        for (int i = 0; i <= thisWeekLimit; i++)
                        {
                            var countAndValue = GetConsultationCountAndValueForPeriod(date, date.AddDays(1));
                            string data = type == "quantity"
                                ? countAndValue.Key.ToString()
                                : countAndValue.Value.ToString("0.##");

                            result.Add(new
                            {
                                Date = date.Date.ToString("d dddd", ci),
                                Value = data
                            });

                            date = date.AddDays(1);
                        }
                    }
                    break;
            }

            // Each element serializes as an object with string Date and Value properties; AllowGet
            // is needed because MVC refuses JSON results for GET requests otherwise.
            return Json(result, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #region Finished apointment statistics
        /// <summary>
        /// Same permission gating as the overall chart, for the finished-consultations partial
        /// view.
        /// </summary>
        [ChildActionOnly]
        public ActionResult FinishedConsultationsStatistics()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCustomers))
                return Content("");

            return PartialView();
        }

        [AcceptVerbs(HttpVerbs.Get)]
        public ActionResult LoadFinishedConsultationsStatistics(string period, string type)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCustomers))
                return Content("");

            var result = new List<object>();
            var timeZone = _dateTimeHelper.CurrentTimeZone;

            var date = DateTime.Now;
            string defaultCultureCode = _workContext.WorkingLanguage.Id == 1 ? "en-US" : "ro-RO";
            CultureInfo ci = CultureInfo.CreateSpecificCulture(defaultCultureCode);
            // Finished and FinishedAndSurvey both count as finished; this list is passed to every
            // status query in the action.
            List<ConsultationStatus> listOfStatuses = new List<ConsultationStatus>()
            {
                ConsultationStatus.Finished,
                ConsultationStatus.FinishedAndSurvey
            };
            switch (period)
            {
                case "year":
                    //year statistics
                    date = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0);
                    if (!timeZone.IsInvalidTime(date))
                    {
                        //ensure it's started from the first day of year
                        for (int i = 1; i <= DateTime.Now.Month; i++)
                        {
                            // Bucket edges are passed as local values straight to the service,
                            // with no UTC conversion in this controller, unlike the overall
                            // chart's helper.
                            var countAndValue = _doctorService.GetConsultationCountAndValueForStatusAndPeriod(date, date.AddMonths(1), listOfStatuses);
                            string data = type == "quantity"
                                ? countAndValue.Item1.ToString()
                                : countAndValue.Item2.ToString("0.##");

                            result.Add(new
                            {
                                Date = date.Date.ToString("MMM yyyy", ci),
                                Value = data
                            });
                            date = date.AddMonths(1);
                        }
                    }
                    break;

                case "month":
                    //month statistics
                    date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
                    if (!timeZone.IsInvalidTime(date))
                    {
                        var nowWeek = (int)Math.Ceiling((DateTime.Now.DayOfYear / 7d));
                        var monthStartWeek = (int)Math.Ceiling((date.DayOfYear / 7d));
                        var weeksCount = nowWeek - monthStartWeek + 1;
                        //ensure it's started from the first day of month
                        for (int i = 1; i <= weeksCount; i++)
                        {
                            var countAndValue = _doctorService.GetConsultationCountAndValueForStatusAndPeriod(date, date.AddDays(7), listOfStatuses);
                            string data = type == "quantity"
                                ? countAndValue.Item1.ToString()
                                : countAndValue.Item2.ToString("0.##");

                            result.Add(new
                            {
                                Date = _localizationService.GetResource("Admin.AppointmentsReport.AppointmentStatistics.Week") + " " + i.ToString(),
                                Value = data
                            });
                            date = date.AddDays(7);
                        }
                    }
                    break;

                case "today":
                    //day statistics
                    date = DateTime.Today.AddHours(8);
                    if (!timeZone.IsInvalidTime(date))
                    {
                        for (int i = 7; i <= DateTime.Now.Hour; i++)
                        {
                            var countAndValue = _doctorService.GetTodayConsultationCountAndValueForStatus(date, date.AddHours(1), listOfStatuses);
                            string data = type == "quantity"
                                ? countAndValue.Item1.ToString()
                                : countAndValue.Item2.ToString("0.##");

                            result.Add(new
                            {
                                Date = date.ToString("HH:mm"),
                                Value = data
                            });
                            date = date.AddHours(1);
                        }
                    }
                    break;

                case "week":
                default:
                    //7 days
                    var limit = 7;
                    // Same Monday-based start and day count as in the overall chart's week branch.
                    int thisWeekLimit = (limit + ((int)DateTime.Now.DayOfWeek - 1)) % 7;
                    date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).AddDays(-thisWeekLimit);
                    if (!timeZone.IsInvalidTime(date))
                    {
                        for (int i = 0; i <= thisWeekLimit; i++)
                        {
                            var countAndValue = _doctorService.GetConsultationCountAndValueForStatusAndPeriod(date, date.AddDays(1), listOfStatuses);
                            string data = type == "quantity"
                                ? countAndValue.Item1.ToString()
                                : countAndValue.Item2.ToString("0.##");

                            result.Add(new
                            {
                                Date = date.Date.ToString("d dddd", ci),
                                Value = data
                            });
                            date = date.AddDays(1);
                        }
                    }
                    break;
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #region Future apointment statistics
        [ChildActionOnly]
        public ActionResult FutureConsultationsStatistics()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCustomers))
                return Content("");

            return PartialView();
        }

        [AcceptVerbs(HttpVerbs.Get)]
        public ActionResult LoadFutureConsultationsStatistics(string period, string type)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCustomers))
                return Content("");

            var result = new List<object>();
            var timeZone = _dateTimeHelper.CurrentTimeZone;

            var date = DateTime.Now;
            List<ConsultationStatus> listOfStatuses = new List<ConsultationStatus>()
            {
                ConsultationStatus.Confirmed
            };
            switch (period)
            {
                case "next-thirty":
                    // next 30 days / 5 weeks statistics
                    date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).AddDays(1);
                    if (!timeZone.IsInvalidTime(date))
                    {
                        for (int i = 1; i <= 5; i++)
                        {
                            // Four seven-day buckets and a final two-day one cover exactly 30
                            // days, since 4 × 7 + 2 = 30.
                            var endDate = i < 5 ? date.AddDays(7) : date.AddDays(2);
                            var countAndValue = _doctorService.GetConsultationCountAndValueForStatusAndPeriod(date, endDate, listOfStatuses);
                            string data = type == "quantity"
                                ? countAndValue.Item1.ToString()
                                : countAndValue.Item2.ToString("0.##");

                            // The next start is taken from the previous end, not from date plus
                            // seven, because the last bucket is shorter. The label uses only the
                            // counter, so assigning before Add does not change it.
                            date = endDate; //must be here 
                            result.Add(new
                            {
                                Date = _localizationService.GetResource("Admin.AppointmentsReport.AppointmentStatistics.Week") + " " + i.ToString(),
                                Value = data
                            });
                        }
                    }
                    break;

                case "next-seven":
                default:
                    //next 7 days
                    date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).AddDays(1);
                    if (!timeZone.IsInvalidTime(date))
                    {
                        string defaultCultureCode = _workContext.WorkingLanguage.Id == 1 ? "en-US" : "ro-RO";
                        CultureInfo ci = CultureInfo.CreateSpecificCulture(defaultCultureCode);
                        // Seven daily buckets from tomorrow through seven days ahead, each
                        // labelled with the day number and weekday name.
                        for (int i = 1; i <= 7; i++)
                        {
                            var countAndValue = _doctorService.GetConsultationCountAndValueForStatusAndPeriod(date, date.AddDays(1), listOfStatuses);
                            string data = type == "quantity"
                                ? countAndValue.Item1.ToString()
                                : countAndValue.Item2.ToString("0.##");

                            result.Add(new
                            {
                                Date = date.Date.ToString("d dddd", ci),
                                Value = data
                            });

                            date = date.AddDays(1);
                        }
                    }
                    break;
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #endregion
    }
}
