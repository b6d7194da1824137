/*
 * Serves the admin pages and grid endpoints for custom discount campaigns. A campaign either gives
 * one discount to every speciality or gives per-topic discounts, which can be limited to chosen
 * doctors. The controller lists, creates and edits campaigns, generates their voucher codes,
 * changes their status, marks them deleted, and exports vouchers and usage reports. Each method
 * returning an ActionResult first checks the ManageCampaigns permission, then reads or writes
 * through the injected campaign, topic, topic-doctor, voucher and usage-history services. Create
 * and edit share one validation sequence and save the campaign row before its topic rows, and
 * topic rows before their doctor rows. Voucher generation reserves a numeric range under a code
 * base so it avoids other campaigns that share that base, and two report builders feed both the
 * paged grids and the Excel exports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.UI;
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.CustomCampaign;
using Albelio.Core;
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services;
using Albelio.Services.CustomCampaigns;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Security;
using Albelio.Services.ExportImport;
using System.IO;
using OfficeOpenXml;
using Albelio.Services.Helpers;
using System.Text;
using Albelio.Core.Domain.Doctor;
using Albelio.Services.Configuration;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// Each ActionResult method in this controller also requires the ManageCampaigns permission and
    /// returns the access-denied view when it is missing.
    /// </summary>
    [AdminAuthorize]
    public class CustomCampaignController : BaseAdminController
    {
        #region Fields
        private readonly IWorkContext _workContext;
        private readonly ICustomCampaignService _customCampaignService;
        private readonly ICustomCampaignOnlineNutritionistTopicService _customCampaignOnlineNutritionistTopicService;
        private readonly ICustomCampaignOnlineNutritionistTopicOnlineNutritionistService _campaignOnlineNutritionistTopicOnlineNutritionistService;
        private readonly ICustomCampaignVoucherService _customCampaignVoucherService;
        private readonly ICustomCampaignVoucherUsageHistoryService _customCampaignVoucherUsageHistoryService;
        private readonly ILocalizationService _localizationService;
        private readonly Albelio.Services.OnlineNutritionists.IOnlineNutritionistService _onlineNutritionistService;
        private readonly ISettingService _settingService;
        private readonly IPermissionService _permissionService;
        private readonly IExportManager _exportManager;
        private readonly IDateTimeHelper _dateTimeHelper;

        /// <summary>
        /// Single generator per controller instance used by RandomString, so every letter of one
        /// code is drawn from the same sequence instead of from separately created Random objects.
        /// </summary>
        private readonly Random _random = new Random();
        #endregion

        #region Constructors
        public CustomCampaignController(IWorkContext workContext,
            ICustomCampaignService customCampaignService,
            ICustomCampaignOnlineNutritionistTopicService customCampaignOnlineNutritionistTopicService,
            ICustomCampaignOnlineNutritionistTopicOnlineNutritionistService campaignOnlineNutritionistTopicOnlineNutritionistService,
            ICustomCampaignVoucherService customCampaignVoucherService,
            Albelio.Services.OnlineNutritionists.IOnlineNutritionistService onlineNutritionistService,
            ILocalizationService localizationService,
            IPermissionService permissionService,
            ISettingService settingService,
            IExportManager exportManager,
            ICustomCampaignVoucherUsageHistoryService customCampaignVoucherUsageHistoryService,
            IDateTimeHelper dateTimeHelper)
        {
            this._workContext = workContext;
            this._customCampaignService = customCampaignService;
            this._customCampaignOnlineNutritionistTopicService = customCampaignOnlineNutritionistTopicService;
            this._campaignOnlineNutritionistTopicOnlineNutritionistService = campaignOnlineNutritionistTopicOnlineNutritionistService;
            this._customCampaignVoucherService = customCampaignVoucherService;
            this._onlineNutritionistService = onlineNutritionistService;
            this._localizationService = localizationService;
            this._permissionService = permissionService;
            this._settingService = settingService;
            this._exportManager = exportManager;
            this._customCampaignVoucherUsageHistoryService = customCampaignVoucherUsageHistoryService;
            this._dateTimeHelper = dateTimeHelper;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Builds a string of size ASCII letters. With upperCase false the draw covers 'A' (65) up
        /// to 65 + 58 = 123 exclusive, so codes 91 to 96, the punctuation between 'Z' and 'a', can
        /// come up; those draws are rejected and retried, which gives mixed-case output. With
        /// upperCase true the range is 65 to 91, letters A to Z only, and the final ToUpper changes
        /// nothing. GenerateVouchers passes the case-insensitive setting as upperCase.
        /// </summary>
        public string RandomString(int size, bool upperCase = false)
        {
            StringBuilder builder = new StringBuilder(size);
            char offset = 'A';
            int lettersOffset = upperCase ? 26 : 26 + 32;

            for (int i = 0; i < size; i++)
            {
                char c = (char)_random.Next(offset, offset + lettersOffset);

                // Example: a draw of 93 ('[') fails both letter ranges, so the i-- in the else
                // branch cancels the loop increment and the same position is drawn again. A size
                // of 0 returns an empty string.
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                {
                    builder.Append(c);
                }
                else
                    i--;

            }
            return upperCase ? builder.ToString().ToUpper() : builder.ToString();
        }

        /// <summary>
        /// Builds one report row per campaign per calendar day. Campaigns come from the service
        /// filtered by names, date window, voucher code and the deleted flag. For each campaign,
        /// all of its usage history is loaded (page 0, size int.MaxValue) and then counted per day
        /// in memory. Row ids run 1, 2, 3 and so on across all campaigns, giving the paged grid
        /// unique ids. ExportReportForCampaigns writes the same rows to Excel.
        /// </summary>
        [NonAction]
        protected IList<CustomCampaignReportModel> GetReportForCampaigns(GenerateCustomCampaignReportsModel model)
        {
            var customCampaignReportModelList = new List<CustomCampaignReportModel>();
            // Comma-separated names: "Spring, Summer,Autumn" becomes "Spring,Summer,Autumn" and
            // then three names. Only a single space after a comma is removed, and a blank Name
            // yields an empty list.
            var nameList = string.IsNullOrWhiteSpace(model.Name) ?
                new List<string>() :
                model.Name.Replace(", ", ",").Split(',').ToList();

            // A missing StartDate passes DateTime.MinValue as the lower bound, and a missing
            // EndDate passes today.
            var campaigns = _customCampaignService.GetCustomCampaignsByNameDateAndVoucherCode(
                nameList, 
                model.StartDate ?? DateTime.MinValue, 
                model.EndDate ?? DateTime.Today, 
                model.VoucherCode, 
                model.ViewDeletedCampaigns);

            // Row counter shared by all campaigns and never reset per campaign.
            int id = 1;
            foreach (var campaign in campaigns)
            {
                var usagesOfTheCampaign =
                    _customCampaignVoucherUsageHistoryService.GetVoucherUsageHistoryByCampaignId(campaign.Id, 0, int.MaxValue);

                // The day range is the requested window when given, otherwise the campaign's own
                // dates, with each end chosen on its own. Example: a window from the 1st to the
                // 3rd of a month yields three rows for every campaign found, even for days outside
                // that campaign's validity. With no window, a campaign running three days yields
                // three rows.
                for (var day = model.StartDate?.Date ?? campaign.StartDate.Date;
                    day <= (model.EndDate?.Date ?? campaign.EndDate.Date);
                    day = day.AddDays(1))
                {
                    CustomCampaignReportModel entry = new CustomCampaignReportModel();

                    entry.Id = id;
                    entry.CampaignName = campaign.Name;
                    entry.StartDate = campaign.StartDate.ToString(@"dd/MM/yyyy");
                    entry.EndDate = campaign.EndDate.ToString(@"dd/MM/yyyy");
                    entry.DetailsForDate = day.ToString(@"dd/MM/yyyy");

                    // A usage counts for a day when its consultation's creation time, converted
                    // from UTC by ConvertToUserTime, falls on that date and its status is none of
                    // the seven cancelled or unavailable states listed. This query is deferred, so
                    // each aggregate below enumerates and converts the usages again.
                    var usagesForDay = usagesOfTheCampaign
                        .Where(c => _dateTimeHelper.ConvertToUserTime(c.Consultation.CreatedOnUtc, DateTimeKind.Utc).Date == day
                        && c.Consultation.ConsultationStatus != (int)ConsultationStatus.ManuallyCancelledByAdmin
                        && c.Consultation.ConsultationStatus != (int)ConsultationStatus.CanceledByDoctor
                        && c.Consultation.ConsultationStatus != (int)ConsultationStatus.CanceledByCustomer
                        && c.Consultation.ConsultationStatus != (int)ConsultationStatus.CanceledByCustomerOver48HoursBeforeAppointment
                        && c.Consultation.ConsultationStatus != (int)ConsultationStatus.CanceledByCustomerOver48HoursBeforeAppointment_PartiallyUsedVoucher
                        && c.Consultation.ConsultationStatus != (int)ConsultationStatus.CanceledByCustomer24To48HourBeforeAppointment
                        && c.Consultation.ConsultationStatus != (int)ConsultationStatus.DoctorUnavailable);
                    entry.ValidNumberOfUsages = usagesForDay.Count();
                    // Cancelled usages are derived rather than filtered: all usages created that
                    // day minus the valid ones. Example: 5 usages on the day, 2 of them cancelled
                    // by the customer, gives Valid 3 and Cancelled 2.
                    entry.CancelledNumberOfUsages = usagesOfTheCampaign.Where(c => _dateTimeHelper.ConvertToUserTime(c.Consultation.CreatedOnUtc, DateTimeKind.Utc).Date == day).Count()
                        - entry.ValidNumberOfUsages;
                    // Distinct customer ids, so one customer using three vouchers on the same day
                    // counts once.
                    entry.ValidNumberOfUsers = usagesForDay.Select(c => c.Consultation.CustomerId).Distinct().Count();
                    entry.ValidUsagesInitialCost = usagesForDay.Sum(c => c.Consultation.InitialCost);
                    entry.ValidUsagesFinalCost = usagesForDay.Sum(c => c.Consultation.FinalCost);
                    // Discount is the difference of the two sums: initial 300 and final 240 give
                    // 60.
                    entry.ValidUsagesDiscount = entry.ValidUsagesInitialCost - entry.ValidUsagesFinalCost;

                    customCampaignReportModelList.Add(entry);
                    id++;
                }
            }

            return customCampaignReportModelList;
        }

        /// <summary>
        /// Builds one row per voucher usage, with no per-day grouping and no status filter, so
        /// cancelled consultations appear with their status name. The name parsing and date
        /// defaults match GetReportForCampaigns, but filtering happens in a single usage-history
        /// query rather than per campaign. Each row reads the consultation's customer, doctor,
        /// chosen consultation type and that type's topic mapping through navigation properties.
        /// </summary>
        [NonAction]
        protected IList<CustomCampaignUsersReportModel> GetReportForCampaignsUsers(GenerateCustomCampaignReportsModel model)
        {
            var nameList = string.IsNullOrWhiteSpace(model.Name) ?
                new List<string>() :
                model.Name.Replace(", ", ",").Split(',').ToList();

            var usagesOfCampaigns = _customCampaignVoucherUsageHistoryService.GetCustomCampaignsUsagesByCampaignNameDateAndVoucherCode(
                nameList, 
                model.StartDate ?? DateTime.MinValue,
                model.EndDate ?? DateTime.Today, 
                model.VoucherCode, 
                model.ViewDeletedCampaigns);

            // Dates are formatted dd/MM/yyyy, and UsedAtDate is converted from UTC like the day
            // matching in the campaign report. DiscountPercentage is 100 × (initial − final) /
            // initial, rounded to two places; initial 200 and final 150 give 25.00. A zero or
            // negative initial cost gives 0 instead of dividing by zero. ConsultationStatus is the
            // enum member name of the stored int.
            var result = usagesOfCampaigns.Select(u => new CustomCampaignUsersReportModel
            {
                CampaignName = u.CustomCampaignVoucher.CustomCampaign.Name,
                StartDate = u.CustomCampaignVoucher.CustomCampaign.StartDate.ToString(@"dd/MM/yyyy"),
                EndDate = u.CustomCampaignVoucher.CustomCampaign.EndDate.ToString(@"dd/MM/yyyy"),
                UserFullName = u.Consultation.Customer.FullName,
                UserEmail = u.Consultation.Customer.Email,
                VoucherCode = u.CustomCampaignVoucher.VoucherGeneratedCode,
                UsedAtDate = _dateTimeHelper.ConvertToUserTime(u.Consultation.CreatedOnUtc, DateTimeKind.Utc).ToString(@"dd/MM/yyyy"),
                ConsultationStatus = ((ConsultationStatus)u.Consultation.ConsultationStatus).ToString(),
                DoctorTreatmentCourse = u.Consultation.ChosenDoctorConsultationType.GetLocalized(x => x.Title),
                DoctorName = u.Consultation.OnlineNutritionist.Customer.FullName,
                OnlineNuritionistTopic = u.Consultation.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.Name,
                InitialCost = u.Consultation.InitialCost,
                FinalCost = u.Consultation.FinalCost,
                Discount = u.Consultation.InitialCost - u.Consultation.FinalCost,
                DiscountPercentage = u.Consultation.InitialCost > decimal.Zero ? Math.Round(((decimal)100 * (u.Consultation.InitialCost - u.Consultation.FinalCost)) / u.Consultation.InitialCost, 2) : decimal.Zero
            }).ToList();

            return result;
        }
        #endregion

        /// <summary>
        /// Renders the list page with three filter drop-downs built from enums. Each list is
        /// prefixed with a localized "All" entry whose value is "0", and CustomCampaignList turns
        /// any id of 0 or below back into no filter.
        /// </summary>
        public ActionResult CustomCampaignsList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var model = new CustomCampaignListModel();
            model.AvailableApplicabilities = ApplicabilityType.None.ToSelectList(false, showAll: false).ToList();
            model.AvailableApplicabilities.Insert(0, new SelectListItem()
            {
                Text = _localizationService.GetResource("Admin.Promotions.Campaigns.List.Applicabilities.All"),
                Value = "0"
            });

            model.VoucherCodesStatusList = VoucherCodesStatus.None.ToSelectList(false, showAll: false).ToList();
            model.VoucherCodesStatusList.Insert(0, new SelectListItem()
            {
                Text = _localizationService.GetResource("Admin.Promotions.Campaigns.List.Vouchersgenerated.All"),
                Value = "0"
            });

            model.CampaignStatusList = FilterCampaignStatus.None.ToSelectList(false, showAll: false).ToList();
            model.CampaignStatusList.Insert(0, new SelectListItem()
            {
                Text = _localizationService.GetResource("Admin.Promotions.Campaigns.List.CampaignStatus.All"),
                Value = "0"
            });

            return View(model);
        }

        /// <summary>
        /// Grid data source for the campaign list. Kendo pages are 1-based, hence Page - 1. Because
        /// pageSize is int.MaxValue, every match comes back in one page, and Total carries the full
        /// count.
        /// </summary>
        [HttpPost]
        public virtual ActionResult CustomCampaignList(DataSourceRequest command, CustomCampaignListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            // Example: VoucherCodesStatusId 0 from the "All" entry becomes null, so no value is
            // passed for that filter; an id of 2 is cast to the matching enum member.
            VoucherCodesStatus? voucherCodesStatus = model.VoucherCodesStatusId <= 0 ? null : (VoucherCodesStatus?)model.VoucherCodesStatusId;
            ApplicabilityType? applicability = model.ApplicabilityId <= 0 ? null : (ApplicabilityType?)model.ApplicabilityId;
            FilterCampaignStatus? campaignStatus = model.CampaignStatusId <= 0 ? null : (FilterCampaignStatus?)model.CampaignStatusId;

            var campaigns = _customCampaignService.GetAllCustomCampaigns(
                name: model.Name,
                voucherCode: model.VoucherCode,
                startDate: model.StartDate,
                endDate: model.EndDate,
                voucherCodesStatus: voucherCodesStatus,
                applicabilityType: applicability,
                campaignStatus: campaignStatus,
                pageIndex: command.Page - 1,
                pageSize: int.MaxValue);

            var gridModel = new DataSourceResult
            {
                Data = campaigns.Select(x =>
                {
                    var result = new CustomCampaignGridModel();

                    result.Id = x.Id;
                    result.Name = x.Name;
                    // Only AllSpecialities decides the applicability label; the stored discount
                    // type does not appear in the grid.
                    result.Applicability = x.AllSpecialities ? _localizationService.GetResource("Admin.Promotions.Campaigns.List.ApplicabilityType.General") : _localizationService.GetResource("Admin.Promotions.Campaigns.List.ApplicabilityType.Selective");
                    result.IsActive = x.Status;
                    // The last edit time is stored in UTC and shown in user time, formatted with
                    // the invariant culture so the pattern does not depend on the server locale.
                    DateTime lastUpdateTime = _dateTimeHelper.ConvertToUserTime(x.LastEdittedAt, DateTimeKind.Utc);
                    result.LastUpdate = lastUpdateTime.ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    result.PeriodOfValidity = x.StartDate.ToString("dd/MM/yyyy") + " - " + x.EndDate.ToString("dd/MM/yyyy");
                    result.VouchersGenerated = x.VouchersGenerated;
                    // Both validity flags compare with today's date, inclusive at the end date: a
                    // campaign ending today is within validity and not expired, while one that
                    // ended yesterday is expired.
                    result.ValidityPeriodExpired = x.EndDate < DateTime.Today;
                    result.IsWithinValidityPeriod = x.StartDate <= DateTime.Today && x.EndDate >= DateTime.Today;
                    result.UsedVouchers = x.UsedVouchers;

                    return result;
                }),
                Total = campaigns.TotalCount
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Prepares an empty create form with both dates set to today and every topic from the
        /// nutritionist service listed unchecked with no discount, for the view's topic grid.
        /// </summary>
        public ActionResult CreateCustomCampaign()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            AddCustomCampaignModel customCampaign = new AddCustomCampaignModel();
            customCampaign.StartDate = DateTime.Today;
            customCampaign.EndDate = DateTime.Today;
            List<OnlineNutritionistTopicModel> topics =
                _onlineNutritionistService.GetOnlineNutritionistTopics(false)
                .Select(ont => new OnlineNutritionistTopicModel()
                {
                    Id = ont.Id,
                    Name = ont.Name,
                    Discount = null,
                    Checked = false
                }).ToList();

            customCampaign.OnlineNutritionistTopics = topics;
            return View(customCampaign);
        }

        /// <summary>
        /// Copies a stored campaign onto the edit model and rebuilds the topic list from every
        /// available topic, marking those linked to the campaign. Does nothing when campaign is
        /// null. It appends to model.OnlineNutritionistTopics, so callers must pass an empty list,
        /// which is why the edit POST resets it first. For all-speciality campaigns the discount
        /// lands in ProcentualDiscount or ValoricDiscount by type, mirroring how the POST reads
        /// them back.
        /// </summary>
        [NonAction]
        protected virtual void PrepareCustomCampaign(EditCustomCampaignModel model, CustomCampaign campaign, string tabName)
        {
            if (campaign != null)
            {
                model.Id = campaign.Id;
                model.Name = campaign.Name;
                model.StartDate = campaign.StartDate;
                model.EndDate = campaign.EndDate;
                model.AllSpecialities = campaign.AllSpecialities;
                model.UnlimitedTimesPerUser = campaign.UnlimitedTimesPerUser;
                model.VouchersGenerated = campaign.VouchersGenerated;
                // A tab name is saved only when given. The voucher actions redirect here with
                // "tab-vouchers", so the page reopens on that tab.
                if (!string.IsNullOrEmpty(tabName))
                {
                    SaveSelectedTabName(tabName);
                }

                // 1 disables editing once the end date is before today, the same rule the edit
                // POST, voucher generation and status change enforce on the server.
                model.EditNotAllowed = campaign.EndDate < DateTime.Today ? 1 : 0;

                model.IsActive = campaign.Status == CampaignStatus.Active;

                if (campaign.AllSpecialities)
                {
                    if (campaign.DiscountType == DiscountType.Procentual)
                    {
                        model.ProcentualDiscount = campaign.Discount;
                    }
                    else
                    {
                        model.ValoricDiscount = campaign.Discount;
                    }
                }
                else
                {
                    // Per-topic campaigns keep one discount type shared by all their topics; the
                    // amounts live on the topic rows.
                    model.DiscountTypeForTopics = campaign.DiscountType;
                }

                // Topic rows stored for this campaign, matched below against the full topic list.
                var campaignOnlineNutritionistTopics = _customCampaignOnlineNutritionistTopicService.GetAllCustomCampaignOnlineNutritionistTopic(campaign.Id);

                var allOnlineNutritionistTopics = _onlineNutritionistService.GetOnlineNutritionistTopics(false);
                foreach (var topic in allOnlineNutritionistTopics)
                {
                    var result = new OnlineNutritionistTopicModel();

                    result.Id = topic.Id;
                    result.Name = topic.Name;

                    // A topic is checked when one of the campaign's topic rows refers to it; its
                    // discount comes from that row and its doctor ids from that row's doctor rows.
                    var topicInCampaign = campaignOnlineNutritionistTopics.FirstOrDefault(s => s.OnlineNutritionistTopic == topic);
                    if (topicInCampaign != null)
                    {
                        result.Checked = true;
                        result.Discount = topicInCampaign.Discount;
                        // SelectedDoctorsOnly is one flag on the model but is stored per topic
                        // row, so the last matched topic decides it. The save paths write the same
                        // AllDoctors value to every topic row they save.
                        model.SelectedDoctorsOnly = !topicInCampaign.AllDoctors;

                        var doctorsForTopic = _campaignOnlineNutritionistTopicOnlineNutritionistService.GetAllCustomCampaignOnlineNutritionistTopicOnlineNutritionist(topicInCampaign.Id);
                        result.OnlineNutritionistIds.AddRange(doctorsForTopic.Select(s => s.OnlineNutritionistId));
                    }

                    model.OnlineNutritionistTopics.Add(result);
                }
            }
        }
        /// <summary>
        /// Shows the edit form. successMessage arrives through the URL built by
        /// ChangeCampaignStatus and is shown as a notification. An unknown id renders the list view
        /// directly with an error instead of redirecting.
        /// </summary>
        public ActionResult EditCustomCampaign(int id, string tabName = null, string successMessage = null)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var campaign = this._customCampaignService.GetCustomCampaignById(id);
            if (campaign != null)
            {
                var model = new EditCustomCampaignModel();
                PrepareCustomCampaign(model, campaign, tabName);
                if (!string.IsNullOrEmpty(successMessage))
                {
                    SuccessNotification(successMessage);
                }
                return View(model);
            }
            else
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.nocampaignwithid"), true);
                return View("CustomCampaignsList");
            }
        }

        /// <summary>
        /// Saves edits after a fixed order of checks: the campaign must exist, must not have ended
        /// and must not start after it ends; then model validation and the discount rules of the
        /// chosen mode run. Failures in the discount rules return the posted model unchanged, while
        /// the earlier failures redirect to a fresh GET. After the campaign row is saved, per-topic
        /// mode reconciles the topic rows and then each topic's doctor rows. continueEditing
        /// decides between returning to this campaign and going to the list.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditCustomCampaign(EditCustomCampaignModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var customCampaign = this._customCampaignService.GetCustomCampaignById(model.Id);
            if (customCampaign == null)
            {
                return RedirectToAction("CustomCampaignsList");
            }

            // Ended campaigns are read-only; this repeats the EditNotAllowed rule on the server.
            if(customCampaign.EndDate < DateTime.Today)
            {
                ErrorNotification(_localizationService.GetResource("customcampaign.edit.notallowed"), true);
                return RedirectToAction("EditCustomCampaign", new { id = customCampaign.Id });
            }

            // Start may equal end, giving a one-day campaign; only a start after the end is
            // rejected.
            if (model.StartDate > model.EndDate)
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.startdateafterenddate"), true);
                return RedirectToAction("EditCustomCampaign", new { id = customCampaign.Id });
            }

            // Discount and topic rules are checked only when model binding succeeded; an invalid
            // model falls through to refill the form from the stored campaign.
            if (ModelState.IsValid)
            {
                try
                {
                    if (model.AllSpecialities == true)
                    {
                        // For all-speciality campaigns, exactly one of the two discount fields
                        // must be set; the next two checks reject neither and both.
                        if (model.ProcentualDiscount == null && model.ValoricDiscount == null)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.discountcannotbe0"), true);
                            return View("EditCustomCampaign", model);
                        }

                        if (model.ProcentualDiscount != null && model.ValoricDiscount != null)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.onlyonediscounttype"), true);
                            return View("EditCustomCampaign", model);
                        }

                        // Nullable comparisons are false when the value is null, so only the field
                        // that was filled in is tested. Example: ProcentualDiscount 0.5 fails,
                        // while ValoricDiscount 250 passes, because only the percentage has the
                        // upper bound of 100 checked next.
                        if (model.ProcentualDiscount < 1 || model.ValoricDiscount < 1)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.negativediscount"), true);
                            return View("EditCustomCampaign", model);
                        }

                        if (model.ProcentualDiscount > 100)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.generaldiscountexceeded"), true);
                            return View("EditCustomCampaign", model);
                        }

                        // Exactly one field is set at this point, so the filled one decides both
                        // the type and the amount.
                        if(model.ProcentualDiscount != null)
                        {
                            customCampaign.DiscountType = DiscountType.Procentual;
                            customCampaign.Discount = model.ProcentualDiscount.GetValueOrDefault();
                        }
                        else
                        {
                            customCampaign.DiscountType = DiscountType.Valoric;
                            customCampaign.Discount = model.ValoricDiscount.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        // Per-topic mode needs at least one checked topic; a null list and an
                        // empty selection are treated alike.
                        if(model.OnlineNutritionistTopics == null 
                            || model.OnlineNutritionistTopics.Count(o => o.Checked) == 0)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.notopicsselected"), true);
                            return View("EditCustomCampaign", model);
                        }

                        // In per-topic mode the campaign's own Discount keeps its previous value;
                        // only the type changes here.
                        customCampaign.DiscountType = model.DiscountTypeForTopics;
                    }

                    customCampaign.Name = model.Name;
                    customCampaign.Name = model.Name;
                    customCampaign.StartDate = model.StartDate;
                    customCampaign.EndDate = model.EndDate;
                    customCampaign.AllSpecialities = !model.AllSpecialities.HasValue ? true : model.AllSpecialities.Value;
                    customCampaign.UnlimitedTimesPerUser = model.UnlimitedTimesPerUser;
                    // Edit audit fields take the current UTC time and the signed-in customer; the
                    // topic and doctor rows updated below copy these same values.
                    customCampaign.LastEdittedAt = DateTime.UtcNow;
                    customCampaign.LastEdittedBy = _workContext.CurrentCustomer;
                    customCampaign.LastEdittedById = _workContext.CurrentCustomer.Id;

                    // All-speciality campaigns are saved without touching any topic rows.
                    if (model.AllSpecialities == true)
                    {
                        _customCampaignService.UpdateCustomCampaign(customCampaign);
                    }
                    else
                    {
                        // Deferred query over the posted topics, evaluated again by each check and
                        // loop below.
                        var selectedTopics = model.OnlineNutritionistTopics.Where(o => o.Checked);

                        // Each checked topic needs a discount of at least 1, and a null discount
                        // fails too. With the percentage type each discount is also capped at 100,
                        // so 120 is rejected as a percentage but accepted as an amount.
                        if (selectedTopics.Any(c => c.Discount == null || c.Discount < 1))
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.nodisconttopicsselected"), true);
                            return View("EditCustomCampaign", model);
                        }

                        if (model.DiscountTypeForTopics == DiscountType.Procentual && selectedTopics.Any(c => c.Discount > 100))
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.discountexceeded"), true);
                            return View("EditCustomCampaign", model);
                        }

                        // When doctors are restricted, every checked topic must carry at least one
                        // doctor id.
                        if (model.SelectedDoctorsOnly && selectedTopics.Any(t => t.OnlineNutritionistIds == null || t.OnlineNutritionistIds.Count() == 0))
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.topicswithoutdoctors"), true);
                            return View("EditCustomCampaign", model);
                        }

                        // UpdateCustomCampaign is called only after every topic check has passed.
                        _customCampaignService.UpdateCustomCampaign(customCampaign);

                        // The loop after this one sets Deleted = false on the row of every topic
                        // still selected, so the final Deleted state of those rows is decided
                        // there.
                        var previousCampaignTopics = _customCampaignOnlineNutritionistTopicService.GetAllCustomCampaignOnlineNutritionistTopic(customCampaign.Id);

                        if (previousCampaignTopics.Count() > 0)
                        {
                            foreach (var campaignTopic in previousCampaignTopics)
                            {
                                if (selectedTopics.Any(x => x.Id != campaignTopic.OnlineNutritionistTopicId))
                                {
                                    campaignTopic.Deleted = true;
                                    campaignTopic.LastEdittedAt = customCampaign.LastEdittedAt;
                                    campaignTopic.LastEdittedById = customCampaign.LastEdittedById;
                                    campaignTopic.LastEdittedBy = customCampaign.LastEdittedBy;
                                    _customCampaignOnlineNutritionistTopicService.UpdateCustomCampaignOnlineNutritionistTopic(campaignTopic);
                                }
                            }
                        }

                        // Upsert per selected topic: an existing row for this campaign and topic
                        // is updated and revived, otherwise a new one is inserted. New rows take
                        // their created and last-edited fields from the campaign's creation values
                        // rather than from this edit.
                        foreach (var onlineNutritionistTopic in selectedTopics)
                        {
                            var campaignTopic = _customCampaignOnlineNutritionistTopicService.GetCustomCampaignOnlineNutritionistTopic(customCampaign.Id, onlineNutritionistTopic.Id);

                            if (campaignTopic == null)
                            {
                                campaignTopic = new CustomCampaignOnlineNutritionistTopic();

                                campaignTopic.AllDoctors = !model.SelectedDoctorsOnly;
                                campaignTopic.LastEdittedAt = campaignTopic.CreatedAt = customCampaign.CreatedAt;
                                campaignTopic.LastEdittedBy = campaignTopic.CreatedBy = customCampaign.CreatedBy;
                                campaignTopic.LastEdittedById = campaignTopic.CreatedById = customCampaign.CreatedById;
                                campaignTopic.CustomCampaign = customCampaign;
                                campaignTopic.CustomCampaignId = customCampaign.Id;
                                campaignTopic.Deleted = false;

                                campaignTopic.OnlineNutritionistTopicId = onlineNutritionistTopic.Id;
                                campaignTopic.Discount = onlineNutritionistTopic.Discount.GetValueOrDefault();

                                _customCampaignOnlineNutritionistTopicService.InsertCustomCampaignOnlineNutritionistTopic(campaignTopic);
                            }
                            else
                            {
                                campaignTopic.AllDoctors = !model.SelectedDoctorsOnly;

                                campaignTopic.LastEdittedAt = customCampaign.LastEdittedAt;
                                campaignTopic.LastEdittedById = customCampaign.LastEdittedById;
                                campaignTopic.LastEdittedBy = customCampaign.LastEdittedBy;
                                campaignTopic.Discount = onlineNutritionistTopic.Discount.GetValueOrDefault();
                                campaignTopic.Deleted = false;
                                _customCampaignOnlineNutritionistTopicService.UpdateCustomCampaignOnlineNutritionistTopic(campaignTopic);
                            }

                            // Doctor rows are reconciled only when doctors are restricted.
                            // Switching to all doctors leaves the existing doctor rows unchanged,
                            // while the topic row's AllDoctors flag is set true above.
                            if (model.SelectedDoctorsOnly && onlineNutritionistTopic.OnlineNutritionistIds != null)
                            {
                                // As with the topics, the upsert loop below sets Deleted = false
                                // on each doctor still listed for this topic.
                                var previousDoctorsForTopic = _campaignOnlineNutritionistTopicOnlineNutritionistService.GetAllCustomCampaignOnlineNutritionistTopicOnlineNutritionist(campaignTopic.Id);
                                
                                if (previousDoctorsForTopic.Count() > 0)
                                {
                                    foreach (var doctorTopic in previousDoctorsForTopic)
                                    {
                                        if (onlineNutritionistTopic.OnlineNutritionistIds.Any(x => x != doctorTopic.OnlineNutritionistId))
                                        {
                                            doctorTopic.Deleted = true;
                                            doctorTopic.LastEdittedAt = customCampaign.LastEdittedAt;
                                            doctorTopic.LastEdittedById = customCampaign.LastEdittedById;
                                            doctorTopic.LastEdittedBy = customCampaign.LastEdittedBy;
                                            _campaignOnlineNutritionistTopicOnlineNutritionistService.UpdateCustomCampaignOnlineNutritionistTopicOnlineNutritionist(doctorTopic);
                                        }
                                    }
                                }

                                // Each posted doctor id is looked up under this topic row and
                                // either revived or inserted with the campaign's creation audit
                                // values. campaignTopic.Id must already be set, which is why the
                                // topic row is written before this loop.
                                foreach (var doctorId in onlineNutritionistTopic.OnlineNutritionistIds)
                                {
                                    var doctorForTopicInCampaign = _campaignOnlineNutritionistTopicOnlineNutritionistService.GetCustomCampaignOnlineNutritionistTopicOnlineNutritionist(campaignTopic.Id, doctorId);
                                    if (doctorForTopicInCampaign == null)
                                    {
                                        doctorForTopicInCampaign = new CustomCampaignOnlineNutritionistTopicOnlineNutritionist();

                                        doctorForTopicInCampaign.LastEdittedAt = doctorForTopicInCampaign.CreatedAt = customCampaign.CreatedAt;
                                        doctorForTopicInCampaign.LastEdittedBy = doctorForTopicInCampaign.CreatedBy = customCampaign.CreatedBy;
                                        doctorForTopicInCampaign.LastEdittedById = doctorForTopicInCampaign.CreatedById = customCampaign.CreatedById;
                                        doctorForTopicInCampaign.CustomCampaignOnlineNutritionistTopic = campaignTopic;
                                        doctorForTopicInCampaign.CustomCampaignOnlineNutritionistTopicId = campaignTopic.Id;
                                        doctorForTopicInCampaign.Deleted = false;

                                        doctorForTopicInCampaign.OnlineNutritionistId = doctorId;

                                        _campaignOnlineNutritionistTopicOnlineNutritionistService.InsertCustomCampaignOnlineNutritionistTopicOnlineNutritionist(doctorForTopicInCampaign);
                                    }
                                    else
                                    {
                                        doctorForTopicInCampaign.LastEdittedAt = customCampaign.LastEdittedAt;
                                        doctorForTopicInCampaign.LastEdittedBy = customCampaign.LastEdittedBy;
                                        doctorForTopicInCampaign.LastEdittedById = customCampaign.LastEdittedById;
                                        doctorForTopicInCampaign.Deleted = false;
                                        _campaignOnlineNutritionistTopicOnlineNutritionistService.UpdateCustomCampaignOnlineNutritionistTopicOnlineNutritionist(doctorForTopicInCampaign);

                                    }
                                }

                            }
                        }
                    }

                    SuccessNotification(_localizationService.GetResource("Admin.Campaigns.Edit.Validation.Message"), true);
                    if (continueEditing)
                    {
                        // continueEditing clears the saved tab name and reloads this campaign;
                        // otherwise the list is shown.
                        SaveSelectedTabName("");
                        return RedirectToAction("EditCustomCampaign", new { id = customCampaign.Id });
                    }

                    return RedirectToAction("CustomCampaignsList");

                }
                catch (Exception exc)
                {
                    // Service failures are reported by their message, then execution falls through
                    // to redisplay the form.
                    ErrorNotification(exc.Message, false);
                }
            }

            // The posted topic list is replaced because PrepareCustomCampaign appends every topic
            // again; without the reset each topic would appear twice. The stored campaign, not the
            // posted values, then refills the form.
            model.OnlineNutritionistTopics = new List<OnlineNutritionistTopicModel>();
            PrepareCustomCampaign(model, customCampaign, null);
            return View(model);
        }

        /// <summary>
        /// Creates a campaign in status Upcoming. Checks run in order: unique name, neither date
        /// before today, start not after end, model validation, then the same discount rules as the
        /// edit action. In per-topic mode the campaign is inserted first, then one topic row per
        /// checked topic and, when doctors are restricted, one doctor row per posted doctor id. All
        /// of these rows carry the campaign's creation time and creator.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult CreateCustomCampaign(AddCustomCampaignModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            CustomCampaign campaign;

            if (_customCampaignService.CustomCampaignWithNameExists(model.Name))
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.alreadyexists"));
                return View("CreateCustomCampaign", model);
            }

            // Both dates may be today but not earlier: a start and end of today passes, while a
            // start of yesterday fails.
            if (model.StartDate < DateTime.Today || model.EndDate < DateTime.Today)
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.datesbeforetoday"), true);
                return View("CreateCustomCampaign", model);
            }

            if (model.StartDate > model.EndDate)
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.startdateafterenddate"), true);
                return View("CreateCustomCampaign", model);
            }

            campaign = new CustomCampaign();
            if (ModelState.IsValid)
            {
                try
                {
                    campaign.Name = model.Name;
                    campaign.StartDate = model.StartDate;
                    campaign.EndDate = model.EndDate;
                    campaign.AllSpecialities = !model.AllSpecialities.HasValue ? true : model.AllSpecialities.Value;

                    
                    // The branch uses the resolved campaign.AllSpecialities, where a missing
                    // choice counts as all specialities.
                    if (campaign.AllSpecialities)
                    {
                        if (model.ProcentualDiscount == null && model.ValoricDiscount == null)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.discountcannotbe0"), true);
                            return View("CreateCustomCampaign", model);
                        }

                        if (model.ProcentualDiscount != null && model.ValoricDiscount != null)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.onlyonediscounttype"), true);
                            return View("CreateCustomCampaign", model);
                        }

                        if (model.ProcentualDiscount < 1 || model.ValoricDiscount < 1)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.negativediscount"), true);
                            return View("CreateCustomCampaign", model);
                        }

                        if (model.ProcentualDiscount > 100)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.generaldiscountexceeded"), true);
                            return View("CreateCustomCampaign", model);
                        }

                        if (model.ProcentualDiscount != null)
                        {
                            campaign.DiscountType = DiscountType.Procentual;
                            campaign.Discount = model.ProcentualDiscount.GetValueOrDefault();
                        }
                        else
                        {
                            campaign.DiscountType = DiscountType.Valoric;
                            campaign.Discount = model.ValoricDiscount.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        if (model.OnlineNutritionistTopics == null
                            || model.OnlineNutritionistTopics.Count(o => o.Checked) == 0)
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.notopicsselected"), true);
                            return View("CreateCustomCampaign", model);
                        }

                        campaign.DiscountType = model.DiscountTypeForTopics;
                    }

                    // UnlimitedTimesPerUser defaults to true when the form omits it.
                    campaign.UnlimitedTimesPerUser = !model.UnlimitedTimesPerUser.HasValue ? true : model.UnlimitedTimesPerUser.Value;

                    // New campaigns start Upcoming; ChangeCampaignStatus later sets Active or
                    // Inactive.
                    campaign.Status = CampaignStatus.Upcoming;
                    campaign.Deleted = false;
                    // Created and last-edited fields share one UtcNow value and the current
                    // customer, and the topic and doctor rows below copy them.
                    campaign.LastEdittedAt = campaign.CreatedAt = DateTime.UtcNow;
                    campaign.LastEdittedBy = campaign.CreatedBy = _workContext.CurrentCustomer;
                    campaign.LastEdittedById = campaign.CreatedById = _workContext.CurrentCustomer.Id;

                    if (model.AllSpecialities == true)
                    {
                        _customCampaignService.InsertCustomCampaign(campaign);
                    }
                    else
                    {
                        var selectedTopics = model.OnlineNutritionistTopics.Where(o => o.Checked);

                        if (selectedTopics.Any(c => c.Discount == null || c.Discount < 1))
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.nodisconttopicsselected"), true);
                            return View("CreateCustomCampaign", model);
                        }

                        if (model.DiscountTypeForTopics == DiscountType.Procentual && selectedTopics.Any(c => c.Discount > 100))
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.discountexceeded"), true);
                            return View("CreateCustomCampaign", model);
                        }

                        if(model.SelectedDoctorsOnly && selectedTopics.Any(t => t.OnlineNutritionistIds == null || t.OnlineNutritionistIds.Count() == 0))
                        {
                            ErrorNotification(_localizationService.GetResource("admin.customcampaign.topicswithoutdoctors"), true);
                            return View("CreateCustomCampaign", model);
                        }

                        // The campaign is inserted before its topic rows, which read campaign.Id
                        // and reference the campaign entity.
                        _customCampaignService.InsertCustomCampaign(campaign);

                        foreach (var onlineNutritionistTopic in selectedTopics)
                        {
                            var campaignTopic = new CustomCampaignOnlineNutritionistTopic();

                            campaignTopic.AllDoctors = !model.SelectedDoctorsOnly;
                            campaignTopic.LastEdittedAt = campaignTopic.CreatedAt = campaign.CreatedAt;
                            campaignTopic.LastEdittedBy = campaignTopic.CreatedBy = campaign.CreatedBy;
                            campaignTopic.LastEdittedById = campaignTopic.CreatedById = campaign.CreatedById;
                            campaignTopic.CustomCampaign = campaign;
                            campaignTopic.CustomCampaignId = campaign.Id;
                            campaignTopic.Deleted = false;

                            campaignTopic.OnlineNutritionistTopicId = onlineNutritionistTopic.Id;
                            campaignTopic.Discount = onlineNutritionistTopic.Discount.GetValueOrDefault();

                            // Inserted before its doctor rows, which read campaignTopic.Id.
                            _customCampaignOnlineNutritionistTopicService.InsertCustomCampaignOnlineNutritionistTopic(campaignTopic);

                            // Doctor rows are created only when doctors are restricted; otherwise
                            // the topic row is saved with AllDoctors true and no doctor rows.
                            if (model.SelectedDoctorsOnly && onlineNutritionistTopic.OnlineNutritionistIds != null)
                            {
                                foreach (var doctorId in onlineNutritionistTopic.OnlineNutritionistIds)
                                {
                                    var doctorForTopicInCampaign = new CustomCampaignOnlineNutritionistTopicOnlineNutritionist();

                                    doctorForTopicInCampaign.LastEdittedAt = doctorForTopicInCampaign.CreatedAt = campaign.CreatedAt;
                                    doctorForTopicInCampaign.LastEdittedBy = doctorForTopicInCampaign.CreatedBy = campaign.CreatedBy;
                                    doctorForTopicInCampaign.LastEdittedById = doctorForTopicInCampaign.CreatedById = campaign.CreatedById;
                                    doctorForTopicInCampaign.CustomCampaignOnlineNutritionistTopic = campaignTopic;
                                    doctorForTopicInCampaign.CustomCampaignOnlineNutritionistTopicId = campaignTopic.Id;
                                    doctorForTopicInCampaign.Deleted = false;

                                    doctorForTopicInCampaign.OnlineNutritionistId = doctorId;

                                    _campaignOnlineNutritionistTopicOnlineNutritionistService.InsertCustomCampaignOnlineNutritionistTopicOnlineNutritionist(doctorForTopicInCampaign);
                                }
                                
                            }
                        }
                    }

                    

                    SuccessNotification(_localizationService.GetResource("admin.customcampaign.created"), true);
                    if (continueEditing)
                    {
                        SaveSelectedTabName("");
                        return RedirectToAction("EditCustomCampaign", new { id = campaign.Id });
                    }

                    return RedirectToAction("CustomCampaignsList");
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            // Reached after a caught exception or an invalid model state; the posted model is
            // shown again.
            return View(model);
        }

        /// <summary>
        /// Grid source for a campaign's vouchers, paged by the service with the grid's 1-based page
        /// minus one and its page size; Total is the full voucher count.
        /// </summary>
        [HttpPost]
        public ActionResult CustomCampaignVouchersListSearch(DataSourceRequest command,
            int campaignId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var campaignVouchers = _customCampaignVoucherService.GetPagedCustomCampaignVouchersByCampaignId(campaignId, command.Page - 1, command.PageSize);


            var gridModel = new DataSourceResult
            {
                Data = campaignVouchers.Select(x =>
                {
                    return new CustomCampaignVoucherListModel
                    {
                        Id = x.Id,
                        VoucherGeneratedCode = x.VoucherGeneratedCode,
                        OneTimeOnly = x.OneTimeOnly,
                        Used = x.Used
                    };
                }),
                Total = campaignVouchers.TotalCount
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Grid source for a campaign's voucher usage history, paged by the service. CustomerInfo
        /// reads "customerId / email", and AppointmentInfo reads "consultationId / appointment
        /// date", with "-" when the consultation has no appointment. Status is the localized Active
        /// or Canceled text chosen by LinkActive.
        /// </summary>
        public ActionResult CustomCampaignVouchersHistoryList(DataSourceRequest command,
            int campaignId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var voucherUsageHistory = _customCampaignVoucherUsageHistoryService.GetVoucherUsageHistoryByCampaignId(campaignId, command.Page - 1, command.PageSize);

            var gridModel = new DataSourceResult
            {
                Data = voucherUsageHistory.Select(x =>
                {
                    return new CustomCampaignVouchersHistoryListModel
                    {
                        VoucherCode = x.CustomCampaignVoucher.VoucherGeneratedCode,
                        CustomerInfo = x.Consultation.CustomerId + " / " + x.Consultation.Customer.Email,
                        AppointmentInfo = x.Consultation.Id + " / " + (x.Consultation.DoctorAppointment != null ? x.Consultation.DoctorAppointment.AppointmentDate.ToString("dd/MM/yyyy") : "-"),
                        FinalCost = x.Consultation.FinalCost,
                        UsedAt = _dateTimeHelper.ConvertToUserTime(x.Consultation.CreatedOnUtc, DateTimeKind.Utc).ToString(@"dd/MM/yyyy"),
                        Status = x.LinkActive ? _localizationService.GetResource("Admin.CustomCampaign.Voucher.Active") : _localizationService.GetResource("Admin.CustomCampaign.Voucher.Canceled")
                    };
                }),
                Total = voucherUsageHistory.TotalCount
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Shows the generation form for an existing campaign, prefilled with the campaign's
        /// unlimited-use flag and the case-insensitive setting. That setting later decides whether
        /// random bases are upper-case only.
        /// </summary>
        [HttpGet]
        public ActionResult GenerateVouchers(int campaignId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var campaign = this._customCampaignService.GetCustomCampaignById(campaignId);
            if (campaign == null)
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.nocampaignwithid"), true);
                return View("CustomCampaignsList");
            }

            GenerateVouchersModel result = new GenerateVouchersModel();
            result.CampaignId = campaignId;
            result.Unlimited = campaign.UnlimitedTimesPerUser;

            // Setting read with a default of false when the key is absent.
            result.CaseInsensitive = _settingService.GetSettingByKey<bool>("customcampaign.vouchers.caseinsensitive", false);

            return View(result);
        }


        /// <summary>
        /// Generates voucher codes in one of two shapes. A range batch (automatic, or personalized
        /// with more than one voucher) gives codes of the form base + separator + zero-padded
        /// number, reserving a numeric range that other campaigns sharing the base do not use. A
        /// single personalized voucher stores the full code as the campaign's base. Both shapes
        /// insert the vouchers first and then update the campaign. Validation failures redirect
        /// back to the form; success opens the campaign's voucher tab.
        /// </summary>
        [HttpPost]
        [AdminAntiForgery(false)]
        public ActionResult GenerateVouchers(GenerateVouchersModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var campaign = this._customCampaignService.GetCustomCampaignById(model.CampaignId);
            if (campaign == null)
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.nocampaignwithid"), true);
                return View("CustomCampaignsList");
            }

            var existingVouchers = this._customCampaignVoucherService.GetCustomCampaignVouchersByCampaignId(model.CampaignId);
            // Generation is refused only when vouchers exist and the campaign is also flagged as
            // generated; either condition alone lets it proceed.
            if (existingVouchers != null
                && existingVouchers.Count() > 0
                && campaign.VouchersGenerated)
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.vouchersalreadygenerated"), true);
                return RedirectToAction("EditCustomCampaign", new { id = model.CampaignId, tabName = "tab-vouchers" });
            }

           
            // Vouchers can be generated for current and future campaigns, including one ending
            // today, but not for ended ones.
            if (campaign.EndDate < DateTime.Today)
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.endedcampaign"), true);
                return RedirectToAction("EditCustomCampaign", new { id = model.CampaignId });
            }

            // Volume must be 1 to 500 inclusive; null, 0 and 501 are all rejected.
            if(model.Volume == null || model.Volume <= 0 || model.Volume > 500)
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.novolume"), true);
                return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
            }

            // A method must be chosen before any code is built.
            if(model.Method == GenerateVouchersMethod.None)
            {
                ErrorNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.nochosenmethod"), true);
                return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
            }  

            // Range generation covers the automatic method at any volume and personalized codes
            // when more than one voucher is wanted; a single personalized voucher takes the else
            // branch below.
            if(model.Method == GenerateVouchersMethod.Automatic
                || (model.Method == GenerateVouchersMethod.Personalized && model.Volume > 1))
            {
                if(model.Method == GenerateVouchersMethod.Personalized)
                {
                    // A personalized prefix must be 3 to 6 characters of digits and letters only,
                    // checked by a regex with a two-second timeout. Example: "SPR25" passes, while
                    // "SP" and "SPR-25" fail.
                    if (string.IsNullOrEmpty(model.PersonalizedCode) || model.PersonalizedCode.Length < 3 || model.PersonalizedCode.Length > 6)
                    {
                        ErrorNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.personalizedpartialcodeerror"), true);
                        return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
                    }

                    var regexMatch = System.Text.RegularExpressions.Regex.Match(model.PersonalizedCode, @"^[0-9a-zA-Z]+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase, TimeSpan.FromSeconds(2));
                    if (!regexMatch.Success)
                    {
                        ErrorNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.personalizedpartialcodeerror"), true);
                        return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
                    }
                }

                // The base length comes from a setting for automatic codes and from the prefix
                // itself for personalized ones. The numeric ending length comes from a
                // method-specific setting, with 0 when unset.
                var baseSize = model.Method == GenerateVouchersMethod.Automatic ? _settingService.GetSettingByKey<int>("customcampaign.vouchers.automatic.basesize", 0) : model.PersonalizedCode.Length;
                var voucherCodeEndingSize = model.Method == GenerateVouchersMethod.Automatic ? _settingService.GetSettingByKey<int>("customcampaign.vouchers.automatic.endingsize", 0) : _settingService.GetSettingByKey<int>("customcampaign.vouchers.personalized.endingsize", 0);

                // Search state shared across retries: start is the first number of the candidate
                // range, and the query results of the last attempt are kept for the generation
                // loop below.
                bool availableCodeFound = false;
                var start = 1;
                string voucherCodesBase;
                List<CustomCampaign> possibleCampaignsForeBase;
                IEnumerable<CustomCampaign> campaignsSameBaseDifferentRange;
                do
                {
                    start = 1;
                    var voucherCodeBaseSeparator = _settingService.GetSettingByKey<char>("customcampaign.vouchers.automatic.separator", '\0');
                    // When PersonalizedCode is blank, a random base of baseSize letters is drawn,
                    // upper-case only when CaseInsensitive is set; otherwise the prefix is used.
                    // The separator character from settings is appended in both cases.
                    voucherCodesBase = (string.IsNullOrWhiteSpace(model.PersonalizedCode) ? RandomString(baseSize, model.CaseInsensitive) : model.PersonalizedCode) + voucherCodeBaseSeparator.ToString();

                    // Queries the campaigns the service matches to this base, passing this
                    // campaign's start date and the day after its end date.
                    possibleCampaignsForeBase = _customCampaignService.GetCustomCampaignsWithSameBaseSameOrFuturePeriod(voucherCodesBase, campaign.StartDate.Date, campaign.EndDate.Date.AddDays(1));

                    // Of those, the campaigns whose stored base is not exactly this base. Their
                    // count is added to each candidate range as room for the numbers the
                    // generation loop skips when a generated code equals one of their bases.
                    campaignsSameBaseDifferentRange = possibleCampaignsForeBase.Where(c => !c.VouchersCodeBase.Equals(voucherCodesBase));

                    var numberOfVouchersInCampaignWithSameBaseDifferentRanges = campaignsSameBaseDifferentRange.Count();

                    /// we iterate to see if there are any other campaigns with the same base and different ranges
                    for (int i = 0; 
                        !availableCodeFound 
                        && i < possibleCampaignsForeBase.Count(); 
                        i++)
                    {
                        var otherCampaign = possibleCampaignsForeBase[i];

                        // First fit over the returned campaigns in their returned order. The
                        // candidate range fits when its end lies below the other campaign's range
                        // start; otherwise start jumps past that campaign's range end. Example:
                        // Volume 10, no extra room, ranges 1-50 and 100-200. The first end, 11, is
                        // not below 1, so start becomes 51. The next end, 61, is below 100, so
                        // numbers 51 to 60 are used.
                        var campaignStart = otherCampaign.VouchersCodeRangeStart;
                        var voucherCodesRangeStart = start;

                        var voucherCodesRangeEnd = voucherCodesRangeStart + model.Volume + numberOfVouchersInCampaignWithSameBaseDifferentRanges;

                        if (voucherCodesRangeEnd < campaignStart)
                        {
                            availableCodeFound = true;
                        }
                        else
                        {
                            start = otherCampaign.VouchersCodeRangeEnd + 1;
                        }
                    }

                    // With no gap before any returned campaign, the range after the last one is
                    // accepted only if it fits in the ending digits: end − 1 must be below
                    // 10^endingSize. Example: ending size 3, start 201 and Volume 10 give 210 <
                    // 1000, which fits; start 995 gives 1004, which does not. With no other
                    // campaigns, start stays 1.
                    if (!availableCodeFound)
                    {
                        var voucherCodesRangeStart = start;

                        var voucherCodesRangeEnd = voucherCodesRangeStart + model.Volume + numberOfVouchersInCampaignWithSameBaseDifferentRanges;

                        if (voucherCodesRangeEnd - 1 < Math.Pow(10, voucherCodeEndingSize))
                        {
                            availableCodeFound = true;
                        }

                    }


                } while (!availableCodeFound && model.Method == GenerateVouchersMethod.Automatic);

                // Automatic generation retries with a fresh random base until a range fits. A
                // personalized prefix is tried once and rejected here when its range does not fit.
                if (!availableCodeFound && model.Method == GenerateVouchersMethod.Personalized)
                {
                    ErrorNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.usedvouchercode"), true);
                    return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
                }
                
                
                try
                {
                    List<CustomCampaignVoucher> vouchersGenerated = new List<CustomCampaignVoucher>();

                    // The bound re-reads model.Volume on every pass, so each skipped number below
                    // extends the loop by one and the batch still holds Volume vouchers. PadLeft
                    // only adds zeros: with ending size 3, number 7 becomes "007" while 1234 stays
                    // "1234".
                    for (var i = start; i < start + (int)model.Volume; i++)
                    {
                        var i2 = i.ToString().PadLeft(voucherCodeEndingSize, '0');
                        var generatedCode = String.Format(voucherCodesBase + i2);

                        /// personalized codes can also contain numbers only, so must check to see if limited numbers were already generated
                        if(campaignsSameBaseDifferentRange.Any(c => c.VouchersCodeBase == generatedCode))
                        {
                            // Example: start 51, Volume 10 and one skipped code make Volume 11, so
                            // numbers 51 to 61 are walked, 10 vouchers are built, and the range
                            // stored below ends at 61.
                            model.Volume = model.Volume + 1;
                            continue;
                        }

                        var voucher = new CustomCampaignVoucher
                        {
                            CustomCampaignId = campaign.Id,
                            CustomCampaign = campaign,
                            OneTimeOnly = model.OneTimeOnly,
                            VoucherGeneratedCode = String.Format(voucherCodesBase + i2)
                        };

                        vouchersGenerated.Add(voucher);
                    }

                    // The campaign records its base and the whole walked range, skipped numbers
                    // included, so later searches step past all of it.
                    campaign.VouchersCodeBase = voucherCodesBase;
                    campaign.VouchersCodeRangeStart = start;
                    // The range end is inclusive: start 51 and Volume 10 record 51 to 60.
                    campaign.VouchersCodeRangeEnd = start + (int)model.Volume - 1;
                    campaign.VouchersGenerated = true;
                    campaign.LastEdittedAt = DateTime.UtcNow;
                    campaign.LastEdittedBy = _workContext.CurrentCustomer;
                    campaign.LastEdittedById = _workContext.CurrentCustomer.Id;

                    // Vouchers are inserted before the campaign update that sets
                    // VouchersGenerated; a failure in either is reported and sends the user back
                    // to the form.
                    this._customCampaignVoucherService.InsertCustomCampaignVouchers(vouchersGenerated);

                    this._customCampaignService.UpdateCustomCampaign(campaign);
                    
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, true);
                    return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
                }
            }
            else if(model.Volume == 1)
            {
                // A single personalized voucher needs a full code of 4 to 10 characters.
                if(string.IsNullOrEmpty(model.PersonalizedCode) || model.PersonalizedCode.Length < 4 || model.PersonalizedCode.Length > 10)
                {
                    ErrorNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.personalizedfullcodeerror"), true);
                    return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
                }

                model.PersonalizedCode = model.PersonalizedCode.Trim();

                // Queries campaigns for this exact code with the same date arguments as the range
                // path.
                var customCampaignsWithSameBaseSamePeriodOrInFuture = _customCampaignService.GetCustomCampaignsWithSameBaseSameOrFuturePeriod(model.PersonalizedCode, campaign.StartDate.Date, campaign.EndDate.Date.AddDays(1));

                // A campaign whose base equals this code, with range start and end both 0, already
                // owns it as a single-code voucher. The single path below sets only the base and
                // leaves the range fields as they are.
                if (customCampaignsWithSameBaseSamePeriodOrInFuture.Any(c => c.VouchersCodeBase == model.PersonalizedCode 
                    && c.VouchersCodeRangeStart == 0 
                    && c.VouchersCodeRangeEnd == 0))
                {
                    ErrorNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.usedvouchercode"), true);
                    return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
                }
                bool availableCodeFound = false;
                // Here availableCodeFound is true when the code already belongs to the vouchers of
                // one of those campaigns; the first hit stops the search and the code is rejected.
                foreach (var c in customCampaignsWithSameBaseSamePeriodOrInFuture)
                {
                    availableCodeFound = this._customCampaignVoucherService.CheckVoucherCodeBelongsToCustomCampaignByCustomCampaignId(c.Id, model.PersonalizedCode);
                    if (availableCodeFound)
                    {
                        break;
                    }
                }

                if (availableCodeFound)
                {
                    ErrorNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.usedvouchercode"), true);
                    return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
                }

                try
                {
                    
                    // For a single voucher, the whole code is stored as the campaign base, which
                    // is what the range path compares generated codes against.
                    campaign.VouchersCodeBase = model.PersonalizedCode;
                    campaign.VouchersGenerated = true;
                    campaign.LastEdittedAt = DateTime.UtcNow;
                    campaign.LastEdittedBy = _workContext.CurrentCustomer;
                    campaign.LastEdittedById = _workContext.CurrentCustomer.Id;

                    CustomCampaignVoucher voucher = new CustomCampaignVoucher
                    {
                        CustomCampaignId = campaign.Id,
                        OneTimeOnly = model.OneTimeOnly,
                        VoucherGeneratedCode = model.PersonalizedCode
                    };

                    this._customCampaignVoucherService.InsertCustomCampaignVoucher(voucher);

                    this._customCampaignService.UpdateCustomCampaign(campaign);
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, true);
                    return RedirectToAction("GenerateVouchers", new { campaignId = model.CampaignId });
                }
            }

            // Reached once either branch has saved its vouchers.
            SuccessNotification(_localizationService.GetResource("admin.customcampaign.generatevouchers.success"), true);
            return RedirectToAction("EditCustomCampaign", new { id = model.CampaignId, tabName = "tab-vouchers" });
        }

        /// <summary>
        /// Returns the doctors mapped to a topic as JSON for the campaign form. topicIndex is
        /// echoed back unchanged, so the caller can tell which topic row the list belongs to. Each
        /// name is the doctor's full name followed by " - Topic: " and the topic name.
        /// </summary>
        [HttpPost]
        [AdminAntiForgery(false)]
        public ActionResult GetAllSpecialistsPerOnlineNutritionistTopic(int topicId, int topicIndex)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var mappings = _onlineNutritionistService.GetOnlineNutritionistTopicMappingsByNutritionistTopicId(topicId);

            var doctors = mappings.Select(o => new {
                id = o.OnlineNutritionistId,
                name = o.OnlineNutritionist.FullName + " - Topic: " + o.OnlineNutritionistTopic.Name,
                topicIndex = topicIndex
            });

            return Json(doctors);
        }

        /// <summary>
        /// Activates or deactivates a campaign for a JSON request. Missing or ended campaigns
        /// return error true with a localized message. Otherwise the status is saved and the
        /// response carries a URL back to the edit page with the localized success text, which
        /// EditCustomCampaign shows on load.
        /// </summary>
        [HttpPost]
        [AdminAntiForgery(false)]
        public ActionResult ChangeCampaignStatus(int campaignId, bool active)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var campaign = this._customCampaignService.GetCustomCampaignById(campaignId);

            // A campaign ending today can still change status; one that ended yesterday cannot.
            if (campaign == null || campaign.EndDate < DateTime.Today)
            {
                return Json(new
                {
                    error = true,
                    message = _localizationService.GetResource("Admin.Promotions.Campaigns.Change.Status.OutOfValidityPeriod")
                });
            }
            campaign.Status = active ? CampaignStatus.Active : CampaignStatus.Inactive;

            this._customCampaignService.UpdateCustomCampaign(campaign);

            string successMessage = string.Empty;
            if (campaign.Status == CampaignStatus.Active)
            {
                successMessage = _localizationService.GetResource("Admin.Campaigns.ActivateCampaign");
            }
            else
            {
                successMessage = _localizationService.GetResource("Admin.Campaigns.DeactivateCampaign");
            }

            return Json(new
            {
                error = false,
                redirectUrl = Url.Action("EditCustomCampaign", new { id = campaignId, successMessage = successMessage })
            });
        }


        /// <summary>
        /// Marks a campaign deleted by setting its Deleted flag and saving it, answering in JSON.
        /// Refused when the campaign is missing, is within its validity period (start and end
        /// inclusive) or has used vouchers. Campaigns that have not started yet, or have ended, can
        /// be deleted when none of their vouchers was used.
        /// </summary>
        [HttpPost]
        [AdminAntiForgery(false)]
        public ActionResult DeleteCustomCampaign(int campaignId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var campaign = this._customCampaignService.GetCustomCampaignById(campaignId);

            if (campaign == null)
            {
                return Json(new
                {
                    error = true,
                    message = _localizationService.GetResource("Admin.Promotions.Campaigns.Delete.Notfound")
                });
            }

            if (campaign.StartDate <= DateTime.Today && DateTime.Today <= campaign.EndDate)
            {
                return Json(new
                {
                    error = true,
                    message = _localizationService.GetResource("Admin.Promotions.Campaigns.Delete.ValidPeriod")
                });
            }

            if (campaign.UsedVouchers)
            {
                return Json(new
                {
                    error = true,
                    message = _localizationService.GetResource("Admin.Promotions.Campaigns.Delete.UsedVouchers")
                });
            }

            // The row is kept and only the flag changes; the report queries take a separate
            // ViewDeletedCampaigns option.
            campaign.Deleted = true;
            this._customCampaignService.UpdateCustomCampaign(campaign);

            return Json(new
            {
                error = false
            });
        }

        /// <summary>
        /// Returns every voucher of a campaign as an Excel file named after the campaign. Failures
        /// inside the try show an error and return to the voucher tab.
        /// </summary>
        [HttpPost]
        public ActionResult ExportAllVochersForCampaign(int campaignId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            List<CustomCampaignVoucher> vouchers = this._customCampaignVoucherService.GetCustomCampaignVouchersByCampaignId(campaignId);

            var campaign = this._customCampaignService.GetCustomCampaignById(campaignId);

            try
            {
                // The export manager turns the voucher list into workbook bytes, which are sent
                // with the XLSX MIME type.
                byte[] bytes = _exportManager.ExportCustomCampaignVouchersToXlsx(vouchers);

                return File(bytes, MimeTypes.TextXlsx,
                    String.Format("Vouchers_campaign_" + campaign.Name + ".xlsx"));
            }
            catch (Exception exc)
            {
                ErrorNotification(exc, true, true);
                return RedirectToAction("EditCustomCampaign", new { id = campaignId, tabName = "tab-vouchers" });
            }
        }

        /// <summary>
        /// Shows an empty report criteria form.
        /// </summary>
        public ActionResult GenerateCustomCampaignReports()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var model = new GenerateCustomCampaignReportsModel();
            
            return View(model);
        }

        /// <summary>
        /// Validates report criteria and picks the report view. At least one criterion is required:
        /// a name, a voucher code, or both dates together; a lone start or end date is not enough.
        /// CampaignsReport selects the per-day campaign view, any other type selects the per-user
        /// view, and both receive the criteria model.
        /// </summary>
        [HttpPost]
        public ActionResult GenerateCustomCampaignReports(GenerateCustomCampaignReportsModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            if (ModelState.IsValid)
            {
                try
                {
                    if(string.IsNullOrWhiteSpace(model.Name)
                        && string.IsNullOrWhiteSpace(model.VoucherCode)
                        && (model.StartDate == null || model.EndDate == null))
                    {
                        ErrorNotification(_localizationService.GetResource("Admin.CustomCampaign.Report.NoCriteria"), false);
                        return View(model);
                    }

                    // Example: "AB" is rejected and "ABC" passes; a blank code skips this check.
                    if(!string.IsNullOrWhiteSpace(model.VoucherCode) && model.VoucherCode.Length < 3)
                    {
                        ErrorNotification(_localizationService.GetResource("Admin.CustomCampaign.Report.IncompleteCriteria"), false);
                        return View(model);
                    }

                    if (model.ReportType == ReportType.CampaignsReport)
                    {
                        return View("ViewCustomCampaignReport", model);
                    }

                    return View("ViewCustomCampaignUsersReport", model);
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            return View(model);
        }

        /// <summary>
        /// Grid source for the per-day campaign report. GetReportForCampaigns builds the whole
        /// report on each request, the result is paged in memory, and Total is set to the unpaged
        /// row count. Example: 45 rows, page 2 and size 20 give rows 21 to 40 with Total 45.
        /// </summary>
        [HttpPost]
        public ActionResult GetCustomCampaignsReport(DataSourceRequest command, GenerateCustomCampaignReportsModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var entries = GetReportForCampaigns(model);
            var paginatedEntries = new PagedList<CustomCampaignReportModel>(entries, command.Page - 1, command.PageSize);

            var gridModel = new DataSourceResult
            {
                Data = paginatedEntries,
                Total = entries.Count
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Same flow as GetCustomCampaignsReport, for the per-usage report built by
        /// GetReportForCampaignsUsers.
        /// </summary>
        [HttpPost]
        public ActionResult GetCustomCampaignsUsersReport(DataSourceRequest command, GenerateCustomCampaignReportsModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var entries = GetReportForCampaignsUsers(model);
            var paginatedEntries = new PagedList<CustomCampaignUsersReportModel>(entries, command.Page - 1, command.PageSize);

            var gridModel = new DataSourceResult
            {
                Data = paginatedEntries,
                Total = entries.Count()
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Writes the per-day campaign report to an Excel sheet: localized headers in row 1, one
        /// row per entry from row 2 in columns A to J, then fitted column widths. The report is
        /// built before the try, so only failures while writing the workbook redirect to the
        /// criteria page.
        /// </summary>
        [HttpPost]
        public ActionResult ExportReportForCampaigns(GenerateCustomCampaignReportsModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var entries = GetReportForCampaigns(model);
            try
            {
                // The package is disposed after its bytes have been taken for the response.
                using (var xlPackage = new ExcelPackage())
                {

                    var worksheet = xlPackage.Workbook.Worksheets.Add("Campaigns_Report");

                    worksheet.Cells["A1"].Value = _localizationService.GetResource("Admin.CustomCampaign.GenerateReport.Name");
                    worksheet.Cells["B1"].Value = _localizationService.GetResource("Admin.CustomCampaign.GenerateReport.StartDate");
                    worksheet.Cells["C1"].Value = _localizationService.GetResource("Admin.CustomCampaign.GenerateReport.EndDate");
                    worksheet.Cells["D1"].Value = _localizationService.GetResource("Admin.CustomCampaign.Voucher.UsedAt");
                    worksheet.Cells["E1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.ValidNumberOfUsages");
                    worksheet.Cells["F1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.CancelledNumberOfUsages");
                    worksheet.Cells["G1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.ValidNumberOfUsers");
                    worksheet.Cells["H1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.ValidUsagesInitialCost");
                    worksheet.Cells["I1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.ValidUsagesFinalCost");
                    worksheet.Cells["J1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.ValidUsagesDiscount");

                    // Data rows start below the header row, so entry n lands on row n + 1.
                    int row = 2;

                    foreach (var entry in entries)
                    {
                        worksheet.Cells[string.Format("A{0}", row)].Value = entry.CampaignName;
                        worksheet.Cells[string.Format("B{0}", row)].Value = entry.StartDate;
                        worksheet.Cells[string.Format("C{0}", row)].Value = entry.EndDate;
                        worksheet.Cells[string.Format("D{0}", row)].Value = entry.DetailsForDate;
                        worksheet.Cells[string.Format("E{0}", row)].Value = entry.ValidNumberOfUsages;
                        worksheet.Cells[string.Format("F{0}", row)].Value = entry.CancelledNumberOfUsages;
                        worksheet.Cells[string.Format("G{0}", row)].Value = entry.ValidNumberOfUsers;
                        worksheet.Cells[string.Format("H{0}", row)].Value = entry.ValidUsagesInitialCost;
                        worksheet.Cells[string.Format("I{0}", row)].Value = entry.ValidUsagesFinalCost;
                        worksheet.Cells[string.Format("J{0}", row)].Value = entry.ValidUsagesDiscount;

                        row++;
                    }

                    // Fits widths across A to AZ, a span wider than the ten columns used.
                    worksheet.Cells["A:AZ"].AutoFitColumns();

                    
                    return File(xlPackage.GetAsByteArray(), MimeTypes.TextXlsx, "CampaignsReport.xlsx");
                }
            }
            catch (Exception exc)
            {
                ErrorNotification(exc, true, true);
                return RedirectToAction("GenerateCustomCampaignReports", new { model });
            }
        }

        /// <summary>
        /// Writes the per-usage report the same way, with fifteen columns A to O holding campaign,
        /// user, voucher, consultation, doctor and cost fields.
        /// </summary>
        [HttpPost]
        public ActionResult ExportReportForCampaignsUsers(GenerateCustomCampaignReportsModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var entries = GetReportForCampaignsUsers(model);
            try
            {
                using (var xlPackage = new ExcelPackage())
                {

                    var worksheet = xlPackage.Workbook.Worksheets.Add("Campaigns_Users_Report");

                    worksheet.Cells["A1"].Value = _localizationService.GetResource("Admin.CustomCampaign.GenerateReport.Name");
                    worksheet.Cells["B1"].Value = _localizationService.GetResource("Admin.CustomCampaign.GenerateReport.StartDate");
                    worksheet.Cells["C1"].Value = _localizationService.GetResource("Admin.CustomCampaign.GenerateReport.EndDate");
                    worksheet.Cells["D1"].Value = _localizationService.GetResource("Admin.CustomCampaign.UsersReport.UserFullName");
                    worksheet.Cells["E1"].Value = _localizationService.GetResource("Admin.CustomCampaign.UsersReport.UserEmail");
                    worksheet.Cells["F1"].Value = _localizationService.GetResource("Admin.CustomCampaign.UsersReport.VoucherCode");
                    worksheet.Cells["G1"].Value = _localizationService.GetResource("Admin.CustomCampaign.Voucher.UsedAt");
                    worksheet.Cells["H1"].Value = _localizationService.GetResource("Admin.CustomCampaign.Voucher.ConsultationStatus");
                    worksheet.Cells["I1"].Value = _localizationService.GetResource("Admin.CustomCampaign.Voucher.DoctorTreatmentCourse");
                    worksheet.Cells["J1"].Value = _localizationService.GetResource("Admin.CustomCampaign.Voucher.DoctorName");
                    worksheet.Cells["K1"].Value = _localizationService.GetResource("Admin.CustomCampaign.Voucher.OnlineNuritionistTopic");
                    worksheet.Cells["L1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.ValidUsagesInitialCost");
                    worksheet.Cells["M1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.ValidUsagesDiscount");
                    worksheet.Cells["N1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.DiscountPercentage");
                    worksheet.Cells["O1"].Value = _localizationService.GetResource("Admin.CustomCampaign.ActivityReport.ValidUsagesFinalCost");

                    // As in the campaign export, entry n is written to row n + 1.
                    int row = 2;

                    foreach (var entry in entries)
                    {
                        worksheet.Cells[string.Format("A{0}", row)].Value = entry.CampaignName;
                        worksheet.Cells[string.Format("B{0}", row)].Value = entry.StartDate;
                        worksheet.Cells[string.Format("C{0}", row)].Value = entry.EndDate;
                        worksheet.Cells[string.Format("D{0}", row)].Value = entry.UserFullName;
                        worksheet.Cells[string.Format("E{0}", row)].Value = entry.UserEmail;
                        worksheet.Cells[string.Format("F{0}", row)].Value = entry.VoucherCode;
                        worksheet.Cells[string.Format("G{0}", row)].Value = entry.UsedAtDate;
                        worksheet.Cells[string.Format("H{0}", row)].Value = entry.ConsultationStatus;
                        worksheet.Cells[string.Format("I{0}", row)].Value = entry.DoctorTreatmentCourse;
                        worksheet.Cells[string.Format("J{0}", row)].Value = entry.DoctorName;
                        worksheet.Cells[string.Format("K{0}", row)].Value = entry.OnlineNuritionistTopic;
                        worksheet.Cells[string.Format("L{0}", row)].Value = entry.InitialCost;
                        worksheet.Cells[string.Format("M{0}", row)].Value = entry.Discount;
                        worksheet.Cells[string.Format("N{0}", row)].Value = entry.DiscountPercentage;
                        worksheet.Cells[string.Format("O{0}", row)].Value = entry.FinalCost;

                        row++;
                    }

                    worksheet.Cells["A:AZ"].AutoFitColumns();


                    return File(xlPackage.GetAsByteArray(), MimeTypes.TextXlsx, "CampaignsUsersReport.xlsx");
                }
            }
            catch (Exception exc)
            {
                ErrorNotification(exc, true, true);
                return RedirectToAction("GenerateCustomCampaignReports", new { model });
            }
        }

        /// <summary>
        /// Autocomplete source for campaign names. A null term is sent to the service as an empty
        /// string, and JsonRequestBehavior.AllowGet is needed because MVC otherwise refuses JSON
        /// results on GET requests.
        /// </summary>
        [AdminAntiForgery(false)]
        public ActionResult GetAllCampaignsByName(string term = null)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCampaigns))
                return AccessDeniedView();

            var names = _customCampaignService.GetCustomCampaignsByName(term ?? "");

            return Json(names, JsonRequestBehavior.AllowGet);
        }
    }
}
