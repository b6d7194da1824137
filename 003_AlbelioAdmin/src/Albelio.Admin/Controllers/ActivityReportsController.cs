/*
 * Serves the admin activity-reports page: consultation reports by patient, by specialist and by
 * topic, each as a paged JSON grid feed and as an Excel download. Populate* helpers fill the
 * filter option lists, and Prepare*Data methods turn posted filter fields into status ids, a paid
 * flag and name or email lists for a doctor service query shared by grid and export. Grid actions
 * reset the fields read by GetGroupId so groups number from 0 on each page. Exports fetch every
 * matching row, write a Filters sheet, then a data sheet with merged group cells, and stream the
 * workbook out. Two endpoints fill dependent option lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Doctors;
using Albelio.Services.Helpers;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Admin.Models.ActivityReports;
using OfficeOpenXml;
using Albelio.Services.Doctor;
using Albelio.Services.Localization;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// Besides this attribute, every action and every Prepare*Data method checks the
    /// ManageActivityReports permission itself: Index shows the access-denied view, grid actions
    /// answer with an empty result, the option endpoints return an empty Result list, and exports
    /// and data methods throw UnauthorizedAccessException.
    /// </summary>
    [AdminAuthorize]
    public class ActivityReportsController : BaseAdminController
    {       
        /// <summary>
        /// Injected services; _doctorService runs the report queries and consultation lookups,
        /// _onlineNutritionistService supplies topic and nutritionist option lists and lookups by
        /// name or email, and _localizationService gives the translated labels for dropdowns and
        /// spreadsheet headers.
        /// </summary>
        private readonly IWorkContext _workContext;        
        private readonly IPermissionService _permissionService;
        private readonly ILocalizationService _localizationService;
        private readonly IDoctorService _doctorService;
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        public ActivityReportsController(IWorkContext workContext, 
            IPermissionService permissionService, ILocalizationService localizationService, IDoctorService doctorService,
            IOnlineNutritionistService onlineNutritionistService
            )
        {
            this._workContext = workContext;
            this._permissionService = permissionService;
            this._localizationService = localizationService;
            this._doctorService = doctorService;
            this._onlineNutritionistService = onlineNutritionistService;
        }      

        #region Patients report

        /// <summary>
        /// Fills the two option lists of the patients filter form: the report statuses from the
        /// ConsultationStatusForReport enum with translated labels, and the topic names. The grid
        /// action calls it again on the posted model, so the lists are rebuilt on that request too.
        /// </summary>
        private void PopulatePatientsReportModel(PatientsReportModel model)
        {
            model.ConsultationStatusList = EnumHelper.ToSelectListWithTranslation<ConsultationStatusForReport>(_localizationService);
            model.OnlineNutritionistTopics = _onlineNutritionistService.GetOnlineNutritionistTopicNames("").ToList();
        }

        #endregion
        #region Specialists Report

        /// <summary>
        /// Nutritionist options are built as "name / email" from the tuple the service returns;
        /// PrepareSpecialistsData and GetTopicsForSpecialists split posted entries on '/' and read
        /// the email from the second part, so this format must stay in step with them. Example: a
        /// tuple ("N", "m") becomes "N / m".
        /// </summary>
        private void PopulateSpecialistsReportModel(SpecialistsReportModel model)
        {
            model.SpecialistConsultationStatusList = EnumHelper.ToSelectListWithTranslation<ConsultationStatusForReport>(_localizationService);

            model.OnlineNutritionists = _onlineNutritionistService.GetOnlineNutritionistNamesAndEmails("").Select(c => c.Item1 + " / " + c.Item2).ToList();
            model.TopicsForOnlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistTopicNames("").ToList();
        }

        #endregion
        #region Topics Report

        /// <summary>
        /// Fills the topics filter form with the same translated status list and the topic names.
        /// </summary>
        private void PopulateTopicsReportModel(TopicsReportModel model)
        {
            model.TopicsReportConsultationStatusList = EnumHelper.ToSelectListWithTranslation<ConsultationStatusForReport>(_localizationService);
            model.TopicsReportOnlineNutritionistTopicsList = _onlineNutritionistService.GetOnlineNutritionistTopicNames("").ToList();
        }

        #endregion

        #region Methods

        #region Index

        /// <summary>
        /// Renders the page with a fresh ActivityReportsModel, so nothing from the bound argument
        /// reaches the view; only the option lists of the three sub-models are filled.
        /// </summary>
        public ActionResult Index(ActivityReportsModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
                return AccessDeniedView();

            model = new ActivityReportsModel();
            PopulatePatientsReportModel(model.PatientsReportModel);
            PopulateSpecialistsReportModel(model.SpecialistsReportModel);
            PopulateTopicsReportModel(model.TopicsReportModel);

            return View(model);
        }

        #endregion

        #region Patients

        #region Logics for reading

        /// <summary>
        /// Maps a report-level status choice to the ConsultationStatus ids the queries filter on.
        /// Pending gives one id, Past three, Cancelled seven and Paid four; Unpaid and any id
        /// outside these cases give an empty list. Paid overlaps Past: it holds the same three ids
        /// plus WaitingForResponse, the single id used for Pending. Example: Past returns Finished,
        /// YesWithAvailabilityChange and AppointmentMissed as ints.
        /// </summary>
        private List<int> PrepareConsultationStatusesForReport(int consultationStatusId)
        {
            List<int> consultationStatuses = new List<int>();
            switch ((ConsultationStatusForReport)consultationStatusId)
            {
                case ConsultationStatusForReport.Pending:
                    consultationStatuses.Add((int)ConsultationStatus.WaitingForResponse); //tocmai a fost adaugata acceptata de utilizator, derulata in admin panel si in front-end
                    break;
                case ConsultationStatusForReport.Past:
                    consultationStatuses.Add((int)ConsultationStatus.Finished);
                    consultationStatuses.Add((int)ConsultationStatus.YesWithAvailabilityChange); //continua la fel ca in cazul lui 'Finalizata'
                    consultationStatuses.Add((int)ConsultationStatus.AppointmentMissed); //continua la fel ca in cazul lui 'Finalizata'
                    break;
                case ConsultationStatusForReport.Cancelled:
                    consultationStatuses.Add((int)ConsultationStatus.CanceledAfterAccepted); //anulata de utilizator
                    consultationStatuses.Add((int)ConsultationStatus.AdminCanceled); //anulata de administrator
                    consultationStatuses.Add((int)ConsultationStatus.AutoCanceled); //anulata automat (pentru nerespectarea unui termen de plata)
                    consultationStatuses.Add((int)ConsultationStatus.CanceledBecauseOfQueueOrder); //anulata automat (pentru ajungerea programarii pe primul loc in coada si trecerea altor programari)
                    consultationStatuses.Add((int)ConsultationStatus.ConsultationMissed); //anulata de utilizator -> programare pierduta
                    consultationStatuses.Add((int)ConsultationStatus.RejectedByDoctor); //refuzata de specialist
                    consultationStatuses.Add((int)ConsultationStatus.RejectedByPatient); //refuzata de utilizator
                    break;
                case ConsultationStatusForReport.Paid:
                    consultationStatuses.Add((int)ConsultationStatus.Finished);
                    consultationStatuses.Add((int)ConsultationStatus.YesWithAvailabilityChange); //continua la fel ca in cazul lui 'Finalizata'
                    consultationStatuses.Add((int)ConsultationStatus.WaitingForResponse);
                    consultationStatuses.Add((int)ConsultationStatus.AppointmentMissed);
                    break;
                // Unpaid adds nothing here; callers express it through their isPaid flag, which is
                // false only for this choice.
                case ConsultationStatusForReport.Unpaid:
                    break;
            }

            return consultationStatuses;
        }

        /// <summary>
        /// Turns the patients filter form into arguments for GetPatientsConsultationsByTopic:
        /// status ids from PrepareConsultationStatusesForReport, a paid flag and the topic string
        /// split into names, while dates, name and email pass through as posted. pageIndex is
        /// zero-based; the grid passes its page minus one and the export passes 0 with
        /// Int32.MaxValue as the page size.
        /// </summary>
        public IPagedList<PatientsConsultationsReportLine> PreparePatientsData(PatientsReportModel patientsReportModel, int pageIndex, int pageSize)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
                throw new UnauthorizedAccessException();

            var consultationStatuses = PrepareConsultationStatusesForReport(patientsReportModel.ConsultationStatusId);

            //paid filter (daca se doreste Unpaid inseamna ca alegerea de Paid trebuie anulata)
            var isPaid = patientsReportModel.ConsultationStatusId != (int)ConsultationStatusForReport.Unpaid;

            //onlineNutritionists filter
            var onlineNutritionistTopic = string.IsNullOrWhiteSpace(patientsReportModel.OnlineNutritionistTopic) ? new List<string>()
                : (patientsReportModel.OnlineNutritionistTopic.Replace(", ", ",").Split(',').ToList());

            // By now the topic filter is a list: "A, B,C" becomes "A,B,C" after the replace and
            // then the names A, B and C; only a comma followed by exactly one space is collapsed,
            // so other spacing stays inside the names, and a blank string gives an empty list.
            IPagedList<PatientsConsultationsReportLine> reportList = _doctorService.GetPatientsConsultationsByTopic(patientsReportModel.StartDate, patientsReportModel.EndDate,
                isPaid, consultationStatuses, onlineNutritionistTopic, patientsReportModel.Name, patientsReportModel.Email, pageIndex, pageSize);

            return reportList;
        }

        /// <summary>
        /// Grouping state read and written by GetGroupId: the number handed out for the current run
        /// of rows and the label of that run. Each grid action resets both before projecting its
        /// rows.
        /// </summary>
        private int CurrentGroupNumber;
        private string CurrentGroupName;
        /// <summary>
        /// Numbers runs of equal labels in the order they arrive: the number stays while the label
        /// repeats and goes up by one whenever it changes; the first call, with CurrentGroupName
        /// empty, keeps the starting number. Example: labels A, A, B, A give 0, 0, 1, 2, so a label
        /// that reappears after a gap gets a new number and rows must come grouped to get one
        /// number per label.
        /// </summary>
        private int GetGroupId(string groupName)
        {
            if (string.IsNullOrEmpty(CurrentGroupName) || groupName.Equals(CurrentGroupName))
            {
                CurrentGroupName = groupName;
                return CurrentGroupNumber;
            }

            CurrentGroupName = groupName;
            return ++CurrentGroupNumber;
        }

        /// <summary>
        /// Feeds the patients grid: binds the grid's paging request and the filter form, queries
        /// one page and returns it as a DataSourceResult in JSON. Without the permission it returns
        /// an empty result with Total 0 rather than an error view.
        /// </summary>
        [HttpPost]
        public ActionResult GetPatientsReport(DataSourceRequest command, PatientsReportModel patientsReportModel)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
            {
                return new JsonResult
                {
                    Data = new DataSourceResult
                    {
                        Data = new List<PatientsConsultationsReportLine>(),
                        Total = 0,
                    },
                };
            }

            ActivityReportsModel model = new ActivityReportsModel();
            PopulatePatientsReportModel(patientsReportModel);
            model.PatientsReportModel = patientsReportModel;

            // If binding or validation of the filter form failed, NullJsonResult is returned
            // instead of grid data.
            if (ModelState.IsValid)
            {
                // Reset before the projection below so group numbers start at 0 for this page; the
                // numbers are therefore not carried across pages.
                CurrentGroupNumber = 0;
                CurrentGroupName = string.Empty;

                // The grid's page number starts at 1 and the service's page index at 0: page 3
                // with size 20 asks for index 2.
                var data = PreparePatientsData(patientsReportModel, command.Page - 1, command.PageSize);

                // Select is deferred, so GetGroupId runs while the JsonResult serializes the rows,
                // after the reset above and in row order. The group label joins full name and
                // email, e.g. name N with email m gives "N (m)", so two patients with the same
                // name but different emails get different numbers.
                var gridModel = data.Select(x =>
                    new
                    {
                        GroupNo = GetGroupId(String.Format($"{x.FullName + " (" + x.Email + ")"}")),
                        FullName = String.Format($"{x.FullName + " (" + x.Email + ")"}"),
                        OnlineNutritionistTopic = x.OnlineNutritionistTopic,
                        AppointmentsNo = x.AppointmentsNo,
                        AppointmentsFinalCost = x.AppointmentsFinalCost

                    });

                // Total comes from the paged list's TotalCount rather than from the number of rows
                // on this page, so the grid can page through the whole result.
                var gridResult = new DataSourceResult
                {
                    Data = gridModel,
                    Total = data.TotalCount,
                };

                return new JsonResult
                {
                    Data = gridResult,
                };
            }

            return new NullJsonResult();
        }     

        /// <summary>
        /// Builds the patients workbook and writes it straight into the response as a download,
        /// hence no ActionResult. The permission check sits outside the try block, so a denied call
        /// throws rather than reaching ErrorNotification.
        /// </summary>
        public void ExportReportForPatients(PatientsReportModel model) 
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
                throw new UnauthorizedAccessException();

            // Fetches every matching row as a single page by asking for page 0 with Int32.MaxValue
            // rows.
            IPagedList<PatientsConsultationsReportLine> lines = PreparePatientsData(model, 0, Int32.MaxValue);

            // An exception while building or sending the workbook is passed to ErrorNotification
            // with true as its second argument instead of propagating.
            try
            {
               
                using (var excelPackage = new ExcelPackage())
                {
                    // The Filters sheet is added before the data sheet, so it is the first sheet
                    // of the workbook and records which filters produced the export.
                    PreparePatientReportFiltersSheet(excelPackage, model);

                    var excelWorksheet = excelPackage.Workbook.Worksheets.Add("Patients_Report");                

                    //header
                    excelWorksheet.Cells["A1"].Value = _localizationService.GetResource("Admin.ActivityReports.PatientsReport.FullName");
                    excelWorksheet.Cells["B1"].Value = _localizationService.GetResource("Admin.ActivityReports.PatientsReport.Email");
                    excelWorksheet.Cells["C1"].Value = _localizationService.GetResource("Admin.ActivityReports.PatientsReport.Topic"); 
                    excelWorksheet.Cells["D1"].Value = _localizationService.GetResource("Admin.ActivityReports.PatientsReport.AppointmentsNo");
                    excelWorksheet.Cells["E1"].Value = _localizationService.GetResource("Admin.ActivityReports.PatientsReport.AppointmentsFinalCost");
                    // Columns F and G hold per-email totals repeated on every row of that email;
                    // the merges below turn each into one cell per group.
                    excelWorksheet.Cells["F1"].Value = _localizationService.GetResource("Admin.ActivityReports.PatientsReport.TotalAppointmentsNo");
                    excelWorksheet.Cells["G1"].Value = _localizationService.GetResource("Admin.ActivityReports.PatientsReport.TotalAppointmentsFinalCosts");

                    // num is the sheet row being written, starting under the header row; num_m is
                    // the first row of the current email group and currentEmail its key. Merging
                    // assumes lines arrive with all rows of one email next to each other.
                    int num = 2;
                    var currentEmail = string.Empty;
                    int num_s = 2, num_m = 2;
                    foreach (var item in lines)
                    {
                        // The first row seeds the group key, so the first group is not treated as
                        // a change.
                        if (string.IsNullOrEmpty(currentEmail))
                        {
                            currentEmail = item.Email;
                        }

                        excelWorksheet.Cells[string.Format("A{0}", num)].Value = item.FullName;
                        excelWorksheet.Cells[string.Format("B{0}", num)].Value = item.Email;
                        excelWorksheet.Cells[string.Format("C{0}", num)].Value = item.OnlineNutritionistTopic;
                        excelWorksheet.Cells[string.Format("D{0}", num)].Value = item.AppointmentsNo;
                        excelWorksheet.Cells[string.Format("E{0}", num)].Value = item.AppointmentsFinalCost;

                        // Totals are summed over the whole result for this row's email, not just
                        // the rows written so far, so every row of a group carries the same
                        // figures. Example: rows of 3 and 2 appointments for one email both get 5
                        // in column F.
                        var totalAppointmentsForEmail = lines.Where(x => x.Email == item.Email).Sum(x => x.AppointmentsNo);
                        var totalFinalCostsForEmail = lines.Where(x => x.Email == item.Email).Sum(x => x.AppointmentsFinalCost);
                        excelWorksheet.Cells[string.Format("F{0}", num)].Value = totalAppointmentsForEmail;
                        excelWorksheet.Cells[string.Format("G{0}", num)].Value = totalFinalCostsForEmail;

                        // Closes a group when the email changes or at the last row, merging
                        // columns A, B, F and G from num_m to num - 1. Trace with rows a, a, b at
                        // sheet rows 2 to 4: at row 4 the email changes, A2:A3 is merged and num_m
                        // becomes 4, leaving b alone. With rows a, a the last row matches, num is
                        // first raised to 4 so the merge A2:A3 takes in the last row.
                        if (item.Email.CompareTo(currentEmail) != 0 || item.Equals(lines.Last()))
                        {
                            if (item.Equals(lines.Last()) && item.Email.CompareTo(currentEmail) == 0) //add last member on the same range (different email)
                                num ++;

                            excelWorksheet.Cells[String.Format($"A{num_m}:A{num - 1}")].Merge = true;
                            excelWorksheet.Cells[String.Format($"B{num_m}:B{num - 1}")].Merge = true;

                            excelWorksheet.Cells[String.Format($"F{num_m}:F{num - 1}")].Merge = true;
                            excelWorksheet.Cells[String.Format($"G{num_m}:G{num - 1}")].Merge = true;

                            // The row that changed the email opens the next group.
                            num_m = num;
                            currentEmail = item.Email;
                        }

                        num++;
                    }

                    // Centres the cells of columns A to AZ both ways and fits column widths to
                    // content once the rows are written.
                    excelWorksheet.Cells["A:AZ"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    excelWorksheet.Cells["A:AZ"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                    excelWorksheet.Cells["A:AZ"].AutoFitColumns();

                    //file name
                    var fileName = $"ExportForPatients.xlsx";
                    // The dates go into the file name, as ddMMyyyy, only when both are set;
                    // otherwise the plain name is kept.
                    if(model.StartDate != null && model.EndDate != null)
                    {
                        fileName = $"ExportForPatients_" + model.StartDate.Value.ToString("ddMMyyyy") + "_" + model.EndDate.Value.ToString("ddMMyyyy") + ".xlsx";
                    }

                    // Clears anything already buffered so the file bytes are the whole body, sets
                    // the xlsx content type and an attachment disposition, writes the serialized
                    // package and ends the response.
                    Response.Clear();
                    Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
                    Response.BinaryWrite(excelPackage.GetAsByteArray());
                    Response.End();
                }
            }
            catch (Exception exc)
            {
                ErrorNotification(exc, true);                
            }
        }

        /// <summary>
        /// Writes a two-column Filters sheet, labels in A and values in B, one row per filter of
        /// the patients form. Dates show as dd/MM/yyyy and a null filter shows the literal text
        /// n\a; an empty string is not null and is written as it is.
        /// </summary>
        private void PreparePatientReportFiltersSheet(ExcelPackage excelPackage, PatientsReportModel model)
        {
            ExcelWorksheet filtersSheet = excelPackage.Workbook.Worksheets.Add("Filters");

            filtersSheet.Cells["A1"].Value = _localizationService.GetResource("Admin.ActivityReports.FilterName");
            filtersSheet.Cells["B1"].Value = _localizationService.GetResource("Admin.ActivityReports.FilterValue");

            filtersSheet.Cells["A2"].Value = _localizationService.GetResource("Admin.ActivityReport.Patients.StartDate");
            filtersSheet.Cells["A3"].Value = _localizationService.GetResource("Admin.ActivityReport.Patients.EndDate");
            filtersSheet.Cells["A4"].Value = _localizationService.GetResource("Admin.ActivityReport.Patients.ConsultationStatus");
            filtersSheet.Cells["A5"].Value = _localizationService.GetResource("Admin.ActivityReport.Topics");
            filtersSheet.Cells["A6"].Value = _localizationService.GetResource("Admin.ActivityReport.Patients.Name");
            filtersSheet.Cells["A7"].Value = _localizationService.GetResource("Admin.ActivityReport.Patients.Email");

            filtersSheet.Cells["B2"].Value = model.StartDate == null ? "n\\a" : model.StartDate.Value.ToString("dd/MM/yyyy");
            filtersSheet.Cells["B3"].Value = model.EndDate == null ? "n\\a" : model.EndDate.Value.ToString("dd/MM/yyyy");
            // The status cell shows the localized resource whose key is the description of the
            // chosen ConsultationStatusForReport member.
            var description = EnumHelper.GetDescription((ConsultationStatusForReport)model.ConsultationStatusId);
            filtersSheet.Cells["B4"].Value = _localizationService.GetResource(description);
            filtersSheet.Cells["B5"].Value = model.OnlineNutritionistTopic == null ? "n\\a" : model.OnlineNutritionistTopic;
            filtersSheet.Cells["B6"].Value = model.Name == null ? "n\\a" : model.Name;
            filtersSheet.Cells["B7"].Value = model.Email == null ? "n\\a" : model.Email;

            filtersSheet.Cells["A1:B1"].Style.Font.Bold = true;

            filtersSheet.Cells["A:AZ"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            filtersSheet.Cells["A:AZ"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
            filtersSheet.Cells["A:AZ"].AutoFitColumns();
        }

        #endregion
        #region Topics

        /// <summary>
        /// Topics counterpart of PreparePatientsData: same status list and paid flag, with the
        /// topics string and the Doctors string each split on commas after collapsing ", ", and the
        /// report dates passed through to GetConsultationsForTopicsReport. As there, pageIndex is
        /// zero-based.
        /// </summary>
        public IPagedList<OnlineNutritionistTopicsReportLine> PrepareTopicsData(TopicsReportModel topicsReportModel, int pageIndex, int pageSize)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
                throw new UnauthorizedAccessException();

            var consultationStatuses = PrepareConsultationStatusesForReport(topicsReportModel.TopicsReportConsultationStatusId);

            //paid filter (daca se doreste Unpaid inseamna ca alegerea de Paid trebuie anulata)
            var isPaid = topicsReportModel.TopicsReportConsultationStatusId != (int)ConsultationStatusForReport.Unpaid;

            //onlineNutritionists filter
            var onlineNutritionists = string.IsNullOrWhiteSpace(topicsReportModel.TopicsReportOnlineNutritionistTopics) ? new List<string>()
                : (topicsReportModel.TopicsReportOnlineNutritionistTopics.Replace(", ", ",").Split(',').ToList());
            
            //doctors filter
            var doctorNames = string.IsNullOrEmpty(topicsReportModel.Doctors) ? new List<string>() : (topicsReportModel.Doctors.Replace(", ", ",").Split(',').ToList());

            IPagedList<OnlineNutritionistTopicsReportLine> reportList = _doctorService.GetConsultationsForTopicsReport(topicsReportModel.TopicsReportStartDate, topicsReportModel.TopicsReportEndDate,
                isPaid, consultationStatuses, onlineNutritionists, doctorNames, pageIndex, pageSize);

            return reportList;
        }

        /// <summary>
        /// Feeds the topics grid in the same way as GetPatientsReport, with GroupNo taken from the
        /// topic name so consecutive rows of one topic share a number, and each row labelled with
        /// the nutritionist's name and email as "N (m)".
        /// </summary>
        [HttpPost]
        public ActionResult GetTopicsReport(DataSourceRequest command, TopicsReportModel topicsReportModel)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
            {
                return new JsonResult
                {
                    Data = new DataSourceResult
                    {
                        Data = new List<OnlineNutritionistTopicsReportLine>(),
                        Total = 0,
                    },
                };
            }

            ActivityReportsModel model = new ActivityReportsModel();
            
            PopulateTopicsReportModel(topicsReportModel);
            model.TopicsReportModel = topicsReportModel;

            if (ModelState.IsValid)
            {
                // Reset so this page's topic groups number from 0.
                CurrentGroupNumber = 0;
                CurrentGroupName = string.Empty;

                var data = PrepareTopicsData(topicsReportModel, command.Page - 1, command.PageSize);

                var gridModel = data.Select(x =>
                    new
                    {
                        GroupNo = GetGroupId(x.OnlineNutritionistTopicName),
                        OnlineNutritionistName = String.Format($"{x.OnlineNutritionistName + " (" + x.OnlineNutritionistEmail + ")"}"),
                        OnlineNutritionistTopicName = x.OnlineNutritionistTopicName,
                        AppointmentsNo = x.AppointmentsNo,
                        AppointmentsTotalCost = x.AppointmentsTotalCost,
                        UniquePatients = x.UniquePatients

                    });

                var gridResult = new DataSourceResult
                {
                    Data = gridModel,
                    Total = data.TotalCount,
                };

                return new JsonResult
                {
                    Data = gridResult,
                };
            }

            return new NullJsonResult();
        }

        #region Pre-fill Doctors for Topics

        /// <summary>
        /// Returns, as JSON in Result, the nutritionists linked to a comma-separated list of topic
        /// names, each formatted "FullName / email" and sorted by full name. A nutritionist counts
        /// when mapped to the topic or when a consultation on that topic names them. Topic names
        /// that find no topic are skipped, and an empty or null argument gives an empty list.
        /// </summary>
        [HttpPost]
        public ActionResult LoadOnlineNutritionistsForTopics(string topicNames)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
            {
                return Json(new { Result = new List<string>() });
            }

            var onlineNutritionists = new List<OnlineNutritionist>();

            var doctorModels = new List<string>(); //fullname and email
            if (!string.IsNullOrEmpty(topicNames))
            {
                var topicNamesArray = topicNames.Split(',');
                foreach (var topicName in topicNamesArray)
                {
                    // Names are trimmed before lookup, so "A, B" finds topics A and B.
                    var topic = _onlineNutritionistService.GetOnlineNutritionistTopicByName(topicName.Trim());

                    if (topic != null)
                    {
                        var onlineNutritionistTopicMappings = _onlineNutritionistService.GetOnlineNutritionistTopicMappingsByNutritionistTopicId(topic.Id);
                        // Mapped nutritionists are added first; the consultation query below then
                        // adds only those not already in the list, compared with Contains and
                        // therefore with the entity's Equals.
                        onlineNutritionists.AddRange(onlineNutritionistTopicMappings.Select(x => x.OnlineNutritionist));

                        var consultations = _doctorService.GetConsultationsByTopicId(topic.Id);
                        var onlineNutritionistsFromConsultations = consultations.Where(x => !onlineNutritionists.Contains(x.OnlineNutritionist)).Select(x => x.OnlineNutritionist).Distinct().ToList();
                        onlineNutritionists.AddRange(onlineNutritionistsFromConsultations);
                    }
                }

                // A nutritionist mapped to two chosen topics is added once per topic, so Distinct
                // runs over the whole list before sorting by FullName.
                onlineNutritionists = onlineNutritionists.Distinct().OrderBy(x => x.FullName).ToList();

                foreach(var onlineNutritionist in onlineNutritionists)
                {
                    // Uses the same "name / email" form as the specialists option list, with the
                    // email read from the linked Customer.
                    doctorModels.Add($"{onlineNutritionist.FullName} / {onlineNutritionist.Customer.Email}");
                }
            }            

            return Json(new { Result =  doctorModels});
        }

        #endregion

        #region Export

        /// <summary>
        /// Builds the topics workbook the same way as the patients export: all rows as one page, a
        /// Filters sheet first, then a Topics_Report sheet with one row per line, written into the
        /// response. Column A and the per-topic totals in F to H are merged across each run of rows
        /// with the same topic name.
        /// </summary>
        public void ExportReportForTopics(TopicsReportModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
                throw new UnauthorizedAccessException();

            IPagedList<OnlineNutritionistTopicsReportLine> lines = PrepareTopicsData(model, 0, Int32.MaxValue);

            try
            {

                using (var excelPackage = new ExcelPackage())
                {
                    PrepareTopicsReportFiltersSheet(excelPackage, model);

                    var excelWorksheet = excelPackage.Workbook.Worksheets.Add("Topics_Report");

                    //header
                    excelWorksheet.Cells["A1"].Value = _localizationService.GetResource("Admin.ActivityReports.TopicsReport.Topic");
                    excelWorksheet.Cells["B1"].Value = _localizationService.GetResource("Admin.ActivityReports.TopicsReport.Doctor");
                    excelWorksheet.Cells["C1"].Value = _localizationService.GetResource("Admin.ActivityReports.TopicsReport.AppointmentsNo");
                    excelWorksheet.Cells["D1"].Value = _localizationService.GetResource("Admin.ActivityReports.TopicsReport.AppointmentsValue");
                    excelWorksheet.Cells["E1"].Value = _localizationService.GetResource("Admin.ActivityReports.TopicsReport.UniquePatients");
                    excelWorksheet.Cells["F1"].Value = _localizationService.GetResource("Admin.ActivityReports.TopicsReport.TotalAppointmentsNo");
                    excelWorksheet.Cells["G1"].Value = _localizationService.GetResource("Admin.ActivityReports.TopicsReport.TotalAppointmentsValue");
                    excelWorksheet.Cells["H1"].Value = _localizationService.GetResource("Admin.ActivityReports.TopicsReport.TotalUniquePatients");

                    // num is the row being written; num_s is the first row of the current topic
                    // run and currentTopic its name. Runs must be contiguous for the merges to
                    // cover all rows of a topic.
                    int num = 2;
                    var currentTopic = string.Empty;
                    int num_s = 2, num_m = 2;
                    foreach (var item in lines)
                    {
                        if (string.IsNullOrEmpty(currentTopic))
                        {
                            currentTopic = item.OnlineNutritionistTopicName;
                        }

                        excelWorksheet.Cells[string.Format("A{0}", num)].Value = item.OnlineNutritionistTopicName;
                        excelWorksheet.Cells[string.Format("B{0}", num)].Value = $"{item.OnlineNutritionistName} ({item.OnlineNutritionistEmail})";
                        excelWorksheet.Cells[string.Format("C{0}", num)].Value = item.AppointmentsNo;
                        excelWorksheet.Cells[string.Format("D{0}", num)].Value = item.AppointmentsTotalCost;
                        excelWorksheet.Cells[string.Format("E{0}", num)].Value = item.UniquePatients;

                        // Totals for F to H sum over every line with this topic name, so all rows
                        // of a run hold equal figures and the merged cell shows that total.
                        // Example: lines with 4 and 6 appointments in one topic both show 10.
                        var totalAppointmentsForTopic = lines.Where(x => x.OnlineNutritionistTopicName == item.OnlineNutritionistTopicName).Sum(x => x.AppointmentsNo);
                        var totalFinalCostsForTopic = lines.Where(x => x.OnlineNutritionistTopicName == item.OnlineNutritionistTopicName).Sum(x => x.AppointmentsTotalCost);
                        var totalUniquePatientsForTopic = lines.Where(x => x.OnlineNutritionistTopicName == item.OnlineNutritionistTopicName).Sum(x => x.UniquePatients);

                        excelWorksheet.Cells[string.Format("F{0}", num)].Value = totalAppointmentsForTopic;
                        excelWorksheet.Cells[string.Format("G{0}", num)].Value = totalFinalCostsForTopic;
                        excelWorksheet.Cells[string.Format("H{0}", num)].Value = totalUniquePatientsForTopic;

                        // When the topic changes, the finished run num_s to num - 1 is merged only
                        // if it spans more than one row, and this row starts the next run. Trace
                        // with topics T, T, U, U at rows 2 to 5: row 4 merges A2:A3 and sets num_s
                        // to 4; row 5 is the last line of an unchanged run, so the else branch
                        // merges A4:A5.
                        if (!item.OnlineNutritionistTopicName.Equals(currentTopic))
                        {
                            if (num_s != num - 1)
                            {
                                excelWorksheet.Cells[$"A{num_s}:A{num - 1}"].Merge = true;
                                excelWorksheet.Cells[$"F{num_s}:F{num - 1}"].Merge = true;
                                excelWorksheet.Cells[$"G{num_s}:G{num - 1}"].Merge = true;
                                excelWorksheet.Cells[$"H{num_s}:H{num - 1}"].Merge = true;
                            }
                            num_s = num;
                            currentTopic = item.OnlineNutritionistTopicName;
                        }
                        else if (item.Equals(lines.Last()) && num_s != num)
                        {                            
                            // The last line closes its run itself, including its own row, because
                            // no later change of topic would trigger the merge; a last line that
                            // starts a new topic takes the first branch and stays a single row.
                            excelWorksheet.Cells[$"A{num_s}:A{num}"].Merge = true;
                            excelWorksheet.Cells[$"F{num_s}:F{num}"].Merge = true;
                            excelWorksheet.Cells[$"G{num_s}:G{num}"].Merge = true;
                            excelWorksheet.Cells[$"H{num_s}:H{num}"].Merge = true;
                        }

                        num++;
                    }

                    excelWorksheet.Cells["A:AZ"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    excelWorksheet.Cells["A:AZ"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                    excelWorksheet.Cells["A:AZ"].AutoFitColumns();

                    // Header cells A1 to H1 are bolded after the alignment and autofit applied to
                    // the whole column range.
                    excelWorksheet.Cells["A1:H1"].Style.Font.Bold = true;

                    //file name
                    var fileName = $"ExportForTopics.xlsx";
                    // Same file-name rule as the patients export, using the topics report dates.
                    if (model.TopicsReportStartDate != null && model.TopicsReportEndDate != null)
                    {
                        fileName = $"ExportForTopics_" + model.TopicsReportStartDate.Value.ToString("ddMMyyyy") + "_" + model.TopicsReportEndDate.Value.ToString("ddMMyyyy") + ".xlsx";
                    }

                    Response.Clear();
                    Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
                    Response.BinaryWrite(excelPackage.GetAsByteArray());
                    Response.End();
                }
            }
            catch (Exception exc)
            {
                ErrorNotification(exc, true);
            }
        }

        /// <summary>
        /// Filters sheet for the topics export, laid out like the patients one; status, topics and
        /// the raw Doctors string fill the value column, with n\a for null values.
        /// </summary>
        private void PrepareTopicsReportFiltersSheet(ExcelPackage excelPackage, TopicsReportModel model)
        {
            ExcelWorksheet filtersSheet = excelPackage.Workbook.Worksheets.Add("Filters");

            filtersSheet.Cells["A1"].Value = _localizationService.GetResource("Admin.ActivityReports.FilterName");
            filtersSheet.Cells["B1"].Value = _localizationService.GetResource("Admin.ActivityReports.FilterValue");

            filtersSheet.Cells["A2"].Value = _localizationService.GetResource("Admin.ActivityReport.Topics.StartDate");
            filtersSheet.Cells["A3"].Value = _localizationService.GetResource("Admin.ActivityReport.Topics.EndDate");
            filtersSheet.Cells["A4"].Value = _localizationService.GetResource("Admin.ActivityReport.Topics.ConsultationStatus");
            filtersSheet.Cells["A5"].Value = _localizationService.GetResource("Admin.ActivityReport.Topics");
            filtersSheet.Cells["A6"].Value = _localizationService.GetResource("Admin.ActivityReport.Topics.Doctors");            

            filtersSheet.Cells["B2"].Value = model.TopicsReportStartDate == null ? "n\\a" : model.TopicsReportStartDate.Value.ToString("dd/MM/yyyy");
            filtersSheet.Cells["B3"].Value = model.TopicsReportEndDate == null ? "n\\a" : model.TopicsReportEndDate.Value.ToString("dd/MM/yyyy");
            var description = EnumHelper.GetDescription((ConsultationStatusForReport)model.TopicsReportConsultationStatusId);
            filtersSheet.Cells["B4"].Value = _localizationService.GetResource(description);
            filtersSheet.Cells["B5"].Value = model.TopicsReportOnlineNutritionistTopics == null ? "n\\a" : model.TopicsReportOnlineNutritionistTopics;            
            filtersSheet.Cells["B6"].Value = model.Doctors == null ? "n\\a" : model.Doctors;             

            filtersSheet.Cells["A1:B1"].Style.Font.Bold = true;

            filtersSheet.Cells["A:AZ"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            filtersSheet.Cells["A:AZ"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
            filtersSheet.Cells["A:AZ"].AutoFitColumns();
        }

        #endregion

        #endregion

        #region Specialists

        /// <summary>
        /// Specialists counterpart of PreparePatientsData. The OnlineNutritionist filter arrives as
        /// comma-separated "name / email" entries and is reduced to emails before
        /// GetSpecialistsConsultationsByTopicAndNutritionist is called with the appointment dates,
        /// paid flag, status ids and topic names.
        /// </summary>
        public IPagedList<SpecialistsConsultationsReportLine> PrepareSpecialistsData(SpecialistsReportModel specialistsReportModel, int pageIndex, int pageSize)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
                throw new UnauthorizedAccessException();

            var consultationStatuses = PrepareConsultationStatusesForReport(specialistsReportModel.SpecialistConsultationStatusId);

            //paid filter (daca se doreste Unpaid inseamna ca alegerea de Paid trebuie anulata)
            var isPaid = specialistsReportModel.SpecialistConsultationStatusId != (int)ConsultationStatusForReport.Unpaid;

            //Specialists
            List<string> specialistsEmails = string.IsNullOrWhiteSpace(specialistsReportModel.OnlineNutritionist) ? new List<string>()
                : (specialistsReportModel.OnlineNutritionist.Replace(", ", ",").Split(',').ToList());
            
            // Keeps the trimmed part after the first '/' of each entry: "N / m" becomes "m". Each
            // entry must contain a '/' for index 1 to exist.
            for(int i = 0; i < specialistsEmails.Count(); i ++)
            {
                specialistsEmails[i] = specialistsEmails[i].Split('/')[1].Trim();
            }

            //ChosenTopicForSpecialist filter
            var topicForSpecialist = string.IsNullOrWhiteSpace(specialistsReportModel.TopicForOnlineNutritionist) ? new List<string>()
                : (specialistsReportModel.TopicForOnlineNutritionist.Replace(", ", ",").Split(',').ToList());

            IPagedList<SpecialistsConsultationsReportLine> reportList = _doctorService.GetSpecialistsConsultationsByTopicAndNutritionist(specialistsReportModel.StartAppointmentDate, specialistsReportModel.EndAppointmentDate, isPaid, consultationStatuses, topicForSpecialist, specialistsEmails, pageIndex, pageSize);

            return reportList;
        }

        /// <summary>
        /// Feeds the specialists grid like GetPatientsReport; GroupNo follows the specialist label
        /// "name (email)", and each row passes on finished, future, cancelled and total counts and
        /// costs as the query computed them.
        /// </summary>
        [HttpPost]
        public ActionResult GetSpecialistsReport(DataSourceRequest command, SpecialistsReportModel specialistsReportModel)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
            {
                return new JsonResult
                {
                    Data = new DataSourceResult
                    {
                        Data = new List<SpecialistsConsultationsReportLine>(),
                        Total = 0,
                    },
                };
            }

            ActivityReportsModel model = new ActivityReportsModel();
            PopulateSpecialistsReportModel(specialistsReportModel);
            model.SpecialistsReportModel = specialistsReportModel;

            if (ModelState.IsValid)
            {
                // Reset so specialist groups on this page number from 0.
                CurrentGroupNumber = 0;
                CurrentGroupName = string.Empty;

                var data = PrepareSpecialistsData(specialistsReportModel, command.Page - 1, command.PageSize);

                var gridModel = data.Select(x =>
                    new
                    {
                        GroupNo = GetGroupId(String.Format($"{x.SpecialistName + " (" + x.SpecialistEmail + ")"}")),
                        SpecialistName = String.Format($"{x.SpecialistName + " (" + x.SpecialistEmail + ")"}"),
                        SpecialistTopicName = x.SpecialistTopicName,
                        FinishedAppointmentsNo = x.FinishedAppointmentsNo,
                        FinishedAppointmentsFinalCost = x.FinishedAppointmentsFinalCost,
                        FutureAppointmentsNo = x.FutureAppointmentsNo,
                        FutureAppointmentsFinalCost = x.FutureAppointmentsFinalCost,
                        CancelledAppointmentsNo = x.CancelledAppointmentsNo,
                        CancelledAppointmentsFinalCost = x.CancelledAppointmentsFinalCost,
                        TotalAppointmentsNo = x.TotalAppointmentsNo,
                        TotalFinalCost = x.TotalFinalCost
                    });

                var gridResult = new DataSourceResult
                {
                    Data = gridModel,
                    Total = data.TotalCount,
                };

                return new JsonResult
                {
                    Data = gridResult,
                };
            }

            return new NullJsonResult();
        }

        #region Pre-fill Topics for Specialists

        /// <summary>
        /// Returns, as JSON in Result, the localized names of topics found on consultations of the
        /// given specialists, deduplicated and sorted with the default string comparer. Input is
        /// comma-separated "name / email" entries; only entries that split into exactly two parts
        /// on '/' are looked up, by their trimmed email, and entries that match no nutritionist are
        /// skipped. An empty or null argument gives an empty list.
        /// </summary>
        [HttpPost]
        public ActionResult GetTopicsForSpecialists(string specialistNames)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
            {
                return Json(new { Result = new List<string>() });
            }

            var topicNames = new List<string>();
            if (!string.IsNullOrEmpty(specialistNames))
            {
                var specialistNamesArray = specialistNames.Split(',');
                
                foreach (var specialistNameAndEmail in specialistNamesArray)
                {
                    OnlineNutritionist specialist = null;
                    var specInfo = specialistNameAndEmail.Split('/');

                    if(specInfo.Length == 2)
                        specialist = _onlineNutritionistService.GetOnlineNutritionistByEmail(specInfo[1].Trim());

                    if (specialist != null)
                    {
                        var consultations = _doctorService.GetConsultationsByOnlineNutritionistId(specialist.Id);
                        // Each consultation's topic name is reached through its chosen
                        // consultation type and topic mapping and localized with GetLocalized;
                        // names already collected from earlier specialists are left out, and
                        // Distinct removes repeats within this specialist.
                        var topicsFromConsultations = consultations.Where(x => !topicNames.Contains(x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(y => y.Name))).Select(x => x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(y => y.Name)).Distinct().ToList();
                        topicNames.AddRange(topicsFromConsultations);
                    }
                }

                topicNames = topicNames.Distinct().OrderBy(x => x).ToList();                
            }

            return Json(new { Result = topicNames });
        }

        #endregion

        #region Export

        public void ExportReportForSpecialists(SpecialistsReportModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageActivityReports))
                throw new UnauthorizedAccessException();

            IPagedList<SpecialistsConsultationsReportLine> lines = PrepareSpecialistsData(model, 0, Int32.MaxValue);

            try
            {
               
                using (var excelPackage = new ExcelPackage())
                {
                    PrepareSpecialistsReportFiltersSheet(excelPackage, model);

                    var excelWorksheet = excelPackage.Workbook.Worksheets.Add("Specialists_Report");

                    //header
                    excelWorksheet.Cells["A1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.Specialist");
                    excelWorksheet.Cells["B1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.Topic");
                    excelWorksheet.Cells["C1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.FinishedAppNo");
                    excelWorksheet.Cells["D1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.FinishedAppFinalCost");
                    excelWorksheet.Cells["E1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.FutureAppNo");
                    excelWorksheet.Cells["F1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.FutureAppFinalCost");
                    excelWorksheet.Cells["G1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.CancelledAppNo");
                    excelWorksheet.Cells["H1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.CancelledAppFinalCost");
                    excelWorksheet.Cells["I1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.TotalAppNo");
                    excelWorksheet.Cells["J1"].Value = _localizationService.GetResource("Admin.ActivityReports.SpecialistsReport.TotalFinalCost");

                    // num is the row being written, num_s the first row of the current run and
                    // currentSpecialist its name; the key is SpecialistName alone, without the
                    // email used for grid groups.
                    int num = 2;
                    var currentSpecialist = string.Empty;
                    int num_s = 2, num_m = 2;
                    foreach (var item in lines)
                    {
                        if (string.IsNullOrEmpty(currentSpecialist))
                        {
                            currentSpecialist = item.SpecialistName;
                        }

                        excelWorksheet.Cells[string.Format("A{0}", num)].Value = item.SpecialistName;
                        excelWorksheet.Cells[string.Format("B{0}", num)].Value = item.SpecialistTopicName;
                        excelWorksheet.Cells[string.Format("C{0}", num)].Value = item.FinishedAppointmentsNo;
                        excelWorksheet.Cells[string.Format("D{0}", num)].Value = item.FinishedAppointmentsFinalCost;
                        excelWorksheet.Cells[string.Format("E{0}", num)].Value = item.FutureAppointmentsNo;
                        excelWorksheet.Cells[string.Format("F{0}", num)].Value = item.FutureAppointmentsFinalCost;
                        excelWorksheet.Cells[string.Format("G{0}", num)].Value = item.CancelledAppointmentsNo;                        
                        excelWorksheet.Cells[string.Format("H{0}", num)].Value = item.CancelledAppointmentsFinalCost;
                        excelWorksheet.Cells[string.Format("I{0}", num)].Value = item.TotalAppointmentsNo;
                        excelWorksheet.Cells[string.Format("J{0}", num)].Value = item.TotalFinalCost;

                        // Same merge scheme as the topics export, limited to column A: a finished
                        // run is merged when it spans more than one row, and the last line closes
                        // its own run when it continues one. Example: names P, P, Q at rows 2 to 4
                        // merge A2:A3 when Q arrives, and Q stays a single cell.
                        if (!item.SpecialistName.Equals(currentSpecialist))
                        {
                            if (num_s != num - 1)
                            {
                                excelWorksheet.Cells[$"A{num_s}:A{num - 1}"].Merge = true;
                            }
                            num_s = num;
                            currentSpecialist = item.SpecialistName;
                        }
                        else if (item.Equals(lines.Last()) && num_s != num)
                        {
                            excelWorksheet.Cells[$"A{num_s}:A{num}"].Merge = true;
                        }

                        num++;
                    }

                    excelWorksheet.Cells["A:AZ"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    excelWorksheet.Cells["A:AZ"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                    excelWorksheet.Cells["A:AZ"].AutoFitColumns();

                    //file name
                    var fileName = $"ExportForSpecialists.xlsx";
                    // Adds the appointment dates to the file name only when both are set.
                    if (model.StartAppointmentDate != null && model.EndAppointmentDate != null)
                    {
                        fileName = $"ExportForSpecialists_" + model.StartAppointmentDate.Value.ToString("ddMMyyyy") + "_" + model.EndAppointmentDate.Value.ToString("ddMMyyyy") + ".xlsx";
                    }

                    Response.Clear();
                    Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
                    Response.BinaryWrite(excelPackage.GetAsByteArray());
                    Response.End();
                }
            }
            catch (Exception exc)
            {
                ErrorNotification(exc, true);
            }
        }

        /// <summary>
        /// Filters sheet for the specialists export; B5 holds the nutritionist filter exactly as
        /// posted, still in "name / email" form, and null values show n\a.
        /// </summary>
        private void PrepareSpecialistsReportFiltersSheet(ExcelPackage excelPackage, SpecialistsReportModel model)
        {
            ExcelWorksheet filtersSheet = excelPackage.Workbook.Worksheets.Add("Filters");

            filtersSheet.Cells["A1"].Value = _localizationService.GetResource("Admin.ActivityReports.FilterName");
            filtersSheet.Cells["B1"].Value = _localizationService.GetResource("Admin.ActivityReports.FilterValue");

            filtersSheet.Cells["A2"].Value = _localizationService.GetResource("Admin.ActivityReport.Specialists.StartDate");
            filtersSheet.Cells["A3"].Value = _localizationService.GetResource("Admin.ActivityReport.Specialists.EndDate");
            filtersSheet.Cells["A4"].Value = _localizationService.GetResource("Admin.ActivityReport.Specialists.ConsultationStatus");
            filtersSheet.Cells["A5"].Value = _localizationService.GetResource("Admin.ActivityReport.Specialists.OnlineNutritionist");
            filtersSheet.Cells["A6"].Value = _localizationService.GetResource("Admin.ActivityReport.Specialists.Topic");            

            filtersSheet.Cells["B2"].Value = model.StartAppointmentDate == null ? "n\\a" : model.StartAppointmentDate.Value.ToString("dd/MM/yyyy");
            filtersSheet.Cells["B3"].Value = model.EndAppointmentDate == null ? "n\\a" : model.EndAppointmentDate.Value.ToString("dd/MM/yyyy");
            var description = EnumHelper.GetDescription((ConsultationStatusForReport)model.SpecialistConsultationStatusId);
            filtersSheet.Cells["B4"].Value = _localizationService.GetResource(description);
            filtersSheet.Cells["B5"].Value = model.OnlineNutritionist == null ? "n\\a" : model.OnlineNutritionist;
            filtersSheet.Cells["B6"].Value = model.TopicForOnlineNutritionist == null ? "n\\a" : model.TopicForOnlineNutritionist;            

            filtersSheet.Cells["A1:B1"].Style.Font.Bold = true;

            filtersSheet.Cells["A:AZ"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            filtersSheet.Cells["A:AZ"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
            filtersSheet.Cells["A:AZ"].AutoFitColumns();
        }

        #endregion

        #endregion

        #endregion

        #endregion

    }
}
