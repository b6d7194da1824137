/*
 * Admin actions for moderating customer reviews of online nutritionists, managing documents that
 * admins upload for specialists, and exporting specialists to Excel. Every public action first
 * checks the ManageSpecialists permission. Approving a review saves it, then posts inbox messages
 * to both the reviewer and the nutritionist, updates the specialist's message counter, and sends
 * emails. An upload is checked step by step before a Download row is stored, then a document row
 * points at it, and a specialist notification and an activity entry are added. Export actions
 * fetch specialists and pass them to the export manager, and on failure they redirect to List with
 * an error notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Common;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Admin.Infrastructure;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        #region CustomerReviews

        /// <summary>
        /// Flattens a review into the edit model. Nullable consultation id and ratings become 0, so
        /// the view always gets numbers. The creation date is converted to the admin's time zone
        /// and formatted as day/month/year with the invariant culture.
        /// </summary>
        public ActionResult EditCustomerReview(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            //try to get a customer review with the specified id
            var review = _doctorService.GetCustomerReviewById(id);
            // An unknown id sends the admin back to the review list instead of showing an error.
            if (review == null)
                return RedirectToAction("ListCustomerReviews");

            // DoctorName reads through OnlineNutritionist.Customer, so both navigation properties
            // must resolve for this to succeed.
            var model = new CustomerReviewModel()
            {
                DateCreated = _dateTimeHelper.ConvertToUserTime(review.DateCreated, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                OnlineNutritionistId = review.OnlineNutritionistId,
                ConsultationId = review.ConsultationId.HasValue ? review.ConsultationId.Value : 0,
                IsApproved = review.IsApproved,
                CustomerId = review.CustomerId,
                Content = review.Content,
                OverAllRating = review.OverAllRating.HasValue ? review.OverAllRating.Value : 0,
                ConsQuality = review.ConsQuality.HasValue ? review.ConsQuality.Value : 0,
                WaitTimeRating = review.WaitTimeRating.HasValue ? review.WaitTimeRating.Value : 0,
                DoctorName = review.OnlineNutritionist.Customer.FullName,
                Id = review.Id
            };

            return View(model);
        }

        /// <summary>
        /// Deletion goes through the doctor service, and every outcome ends on the review list. A
        /// missing review redirects there without a notification.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteCustomerReview(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            //try to get a customer review with the specified id
            var review = _doctorService.GetCustomerReviewById(id);
            if (review == null)
                return RedirectToAction("ListCustomerReviews");

            _doctorService.DeleteCustomerReview(review);

            SuccessNotification(_localizationService.GetResource("Admin.DoctorReview.Deleted.Notification"));

            return RedirectToAction("ListCustomerReviews");
        }

        /// <summary>
        /// Shares the EditCustomerReview action name. FormValueRequired picks this method only when
        /// the posted form carries the markreviewasapproved value, so other posts of the edit form
        /// are not routed here.
        /// </summary>
        [HttpPost, ActionName("EditCustomerReview")]
        [FormValueRequired("markreviewasapproved")]
        public ActionResult MarkReviewAsApproved(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            //try to get a customer review with the specified id
            var review = _doctorService.GetCustomerReviewById(id);
            if (review == null)
                return RedirectToAction("ListCustomerReviews");

            // Approval and its UTC timestamp are saved before any message or email is produced, so
            // a failure in the later steps still leaves the review approved.
            review.IsApproved = true;
            review.DateApproved = System.DateTime.UtcNow;
            _doctorService.UpdateCustomerReview(review);

            // Each party's language comes from its LanguageId attribute for the current store.
            // When that is unset, the default admin language is used. The two languages can
            // differ, so every text below is resolved separately per recipient.
            var customerLanguageId = review.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ?? _localizationSettings.DefaultAdminLanguageId;
            var onlineNutritionistCustomerLanguageId = review.OnlineNutritionist.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ?? _localizationSettings.DefaultAdminLanguageId;

            // Both inbox messages use the Admin category and ToUser type. The ?.Id lookups leave
            // these ids null, rather than throwing, when a category is not found by its system
            // name.
            var messageToUser = new MessageInbox()
            {
                ToUserId = review.Customer.Id,
                Subject = _localizationService.GetResource("customer.admin.reviewApproved.subject", customerLanguageId),
                Body = _localizationService.GetResource("customer.admin.reviewApproved.body", customerLanguageId),
                CreatedOnUtc = System.DateTime.UtcNow,
                ReadByReceiver = false,
                DeletedByReceiver = false,
                DeletedBySender = false,
                MessageInboxCategoryId = _messageInboxService.GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.Admin.ToString())?.Id,
                MessageInboxCategoryTypeId = _messageInboxService.GetMessageInboxCategoryTypeBySysName(MessageInboxCategoryTypeTypes.ToUser.ToString())?.Id
            };

            _messageInboxService.InsertMessage(messageToUser);

            var messageToOnlineNutritionist = new MessageInbox()
            {
                ToUserId = review.OnlineNutritionist.Customer.Id,
                Subject = _localizationService.GetResource("onlineNutritionist.admin.reviewApproved.subject", onlineNutritionistCustomerLanguageId),
                Body = _localizationService.GetResource("onlineNutritionist.admin.reviewApproved.body", onlineNutritionistCustomerLanguageId),
                CreatedOnUtc = System.DateTime.UtcNow,
                ReadByReceiver = false,
                DeletedByReceiver = false,
                DeletedBySender = false,
                MessageInboxCategoryId = _messageInboxService.GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.Admin.ToString())?.Id,
                MessageInboxCategoryTypeId = _messageInboxService.GetMessageInboxCategoryTypeBySysName(MessageInboxCategoryTypeTypes.ToUser.ToString())?.Id
            };

            _messageInboxService.InsertMessage(messageToOnlineNutritionist);

            //update notifications
            _notificationsHubService.UpdateSpecialistMessagesCounter(review.OnlineNutritionist.Customer.CustomerGuid.ToString(), review.OnlineNutritionist.CustomerId);

            // The reviewer's email is always requested. The nutritionist's email is sent only when
            // their customer record has a non-empty address.
            _workflowMessageService.SendCustomerApprovedReviewEmail(review.Customer, customerLanguageId);
            if (!string.IsNullOrEmpty(review.OnlineNutritionist.Customer.Email))
            {
                _workflowMessageService.SendOnlineNutritionistApprovedReviewEmail(review.OnlineNutritionist, onlineNutritionistCustomerLanguageId);
            }

            SuccessNotification(_localizationService.GetResource("Admin.OnlineNutritionist.CustomerReview.Approved"));

            // Returns to the same review's edit page, now showing it as approved, rather than to
            // the list.
            return RedirectToAction("EditCustomerReview", new { id = review.Id });
        }

        #endregion

        #region Files

        /// <summary>
        /// Only renders the page. The grid rows are fetched separately by posting to
        /// OnlineNutritionistDocumentGrid.
        /// </summary>
        public ActionResult UploadedFilesForSpecialistsList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            return View();
        }

        [HttpPost]
        public ActionResult OnlineNutritionistDocumentGrid()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // Passes null as the customer id, the same value that uploads in this controller store
            // on new documents.
            var onlineNutritionistDocuments = _onlineNutritionistService.GetOnlineNutritionistDocumentByCustomerId(null);
            // The whole result is returned at once, with Total equal to its count, and no paging
            // is applied here. The stored title carries the extension added at upload, so it is
            // split back: "Guide.pdf" becomes "Guide" and ".pdf".
            var gridModel = new DataSourceResult
            {
                Data = onlineNutritionistDocuments.Select(x => new OnlineNutritionistDocumentModel()
                {
                    Id = x.Id,
                    DownloadGuid = x.Download?.DownloadGuid,
                    DocumentTitle = System.IO.Path.GetFileNameWithoutExtension(x.DocumentTitle),
                    DocumentExtension = System.IO.Path.GetExtension(x.DocumentTitle),
                    CreatedOnUtc = _dateTimeHelper.ConvertToUserTime(x.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm")
                }),
                Total = onlineNutritionistDocuments.Count
            };

            return Json(gridModel);
        }

        /// <summary>
        /// Checks run in this order: file present, extension accepted and signature matching, size,
        /// title present, then forbidden characters. Each failure returns JSON with success false
        /// and a localized message. Nothing is written until every check passes.
        /// </summary>
        [HttpPost]
        public ActionResult UploadOnlineNutritionistDocument(HttpPostedFileBase document, string documentTitle)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            if (document == null)
            {
                return Json(new { success = false, message = _localizationService.GetResource("Admin.OnlineNutritionist.Uploaded.Files.Modal.nodocument") });
            }

            var fileBinary = document.InputStream;
            var contentType = document.ContentType;
            // The buffer is sized to the whole stream length and filled with a single Read call.
            var fileLength = fileBinary.Length;
            var fileBytes = new byte[fileLength];
            fileBinary.Read(fileBytes, 0, fileBytes.Length);
            var fileExtension = System.IO.Path.GetExtension(document.FileName);

            // Lower-casing lets an upload named "Report.PDF" match an accepted ".pdf". A file name
            // without an extension keeps an empty string here.
            if (!string.IsNullOrEmpty(fileExtension))
            {
                fileExtension = fileExtension.ToLowerInvariant();
            }
            var acceptedExtensions = _customerService.GetCustomersFilesAcceptedExtensions(false);
            // Both the extension whitelist and the file's signature for that extension must agree,
            // so renaming a file to an accepted extension is not enough on its own.
            if (!acceptedExtensions.Contains(fileExtension) || !CommonHelper.FileSignatureMatchesExtension(fileBinary, fileExtension))
            {
                return Json(new { success = false, message = _localizationService.GetResource("Admin.OnlineNutritionist.Uploaded.Files.Modal.wrong.extension") });
            }

            // The comparison is in bytes against MaxUploadSizeB, while the message shows the limit
            // in megabytes.
            if (fileLength > CustomerConstants.MaxUploadSizeB)
            {
                return Json(new { success = false, message = string.Format(_localizationService.GetResource("Admin.OnlineNutritionist.Uploaded.Files.Modal.size.limit"), CustomerConstants.MaxUploadSizeMB) });
            }

            if (string.IsNullOrWhiteSpace(documentTitle))
            {
                return Json(new { success = false, message = _localizationService.GetResource("Admin.OnlineNutritionist.Uploaded.Files.Modal.notitle") });
            }

            // Trimmed before both the character check and storage, so stray leading or trailing
            // spaces never reach the stored title.
            documentTitle = documentTitle.Trim();

            // FileTitleForbiddenCharacters is a space-separated list. Each entry is trimmed and
            // the title is rejected if it contains any of them. The full list is placed into the
            // message.
            if (CustomerConstants.FileTitleForbiddenCharacters.Split(' ').Any(x => documentTitle.Contains(x.Trim())))
            {
                return Json(new { success = false, message = string.Format(_localizationService.GetResource("UploadedFiles.Restrictions.SpecialCharacters"), CustomerConstants.FileTitleForbiddenCharacters) });
            }

            // The bytes are stored in the Download row itself, with UseDownloadUrl false. Filename
            // holds the trimmed title without the extension, and the lower-cased extension is kept
            // separately.
            var download = new Download()
            {
                DownloadGuid = Guid.NewGuid(),
                UseDownloadUrl = false,
                DownloadUrl = "",
                DownloadBinary = fileBytes,
                ContentType = contentType,
                Filename = documentTitle,
                Extension = fileExtension,
                IsNew = true
            };
            // Inserted first because the document row below reads download.Id for its DownloadId.
            _downloadService.InsertDownload(download);

            //appended file
            var onlineNutritionistDocument = new OnlineNutritionistDocument
            {
                CustomerId = null,
                UploadedById = _workContext.CurrentCustomer.Id,
                DownloadId = download.Id,
                DocumentTitle = documentTitle + download.Extension,
                CreatedOnUtc = DateTime.UtcNow,
                Download = download,
                Customer = _customerService.GetCustomerById(_workContext.CurrentCustomer.Id)
            };
            _onlineNutritionistService.InsertOnlineNutritionistDocument(onlineNutritionistDocument);

            // Subject and body use the default admin language, not a recipient's language. The
            // trimmed title is formatted into the body.
            var subject = _localizationService.GetResource("Admin.OnlineNutritionist.Uploaded.Files.New.Message.Subject", _localizationSettings.DefaultAdminLanguageId);
            var body = string.Format(_localizationService.GetResource("Admin.OnlineNutritionist.Uploaded.Files.New.Message.Body", _localizationSettings.DefaultAdminLanguageId), documentTitle);

            // With both user ids null and Notification true, this entry is addressed to no single
            // user. It is filed under the Specialist category instead.
            var newNotificationMessage = new MessageInbox
            {
                FromUserId = null,
                ToUserId = null,
                Subject = subject,
                Body = body,
                ReadByReceiver = false,
                DeletedBySender = false,
                DeletedByReceiver = false,
                Notification = true,
                CreatedOnUtc = System.DateTime.UtcNow,
                PreviousMessageId = 0,
                MessageInboxCategoryId = _messageInboxService.GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.Specialist.ToString())?.Id,
                MessageInboxCategoryTypeId = _messageInboxService.GetMessageInboxCategoryTypeBySysName(MessageInboxCategoryTypeTypes.ToUser.ToString())?.Id
            };
            _messageInboxService.InsertMessage(newNotificationMessage);

            // The activity entry references the download id, not the document id, matching the
            // delete log below.
            _customerActivityService.InsertActivity("Document.Uploaded",
                _localizationService.GetResource("ActivityLog.Document.Uploaded"), download.Id, _workContext.CurrentCustomer.Id);

            return Json(new { success = true, message = _localizationService.GetResource("Admin.OnlineNutritionist.Uploaded.Files.Modal.succesfully") });
        }

        /// <summary>
        /// Because the return type is FileResult, a failed permission check throws
        /// UnauthorizedAccessException instead of returning AccessDeniedView. The id is the
        /// download GUID that the grid exposes.
        /// </summary>
        [Authorize]
        public FileResult DownloadOnlineNutritionistDocument(Guid id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                throw new UnauthorizedAccessException();

            var document = _downloadService.GetDownloadByGuid(id);
            // Falls back to the numeric id when no filename is stored, and to
            // application/octet-stream when no content type is stored.
            var fileName = !string.IsNullOrWhiteSpace(document.Filename) ? document.Filename : document.Id.ToString();
            var contentType = !string.IsNullOrWhiteSpace(document.ContentType) ? document.ContentType : "application/octet-stream";

            _customerActivityService.InsertActivity("Document.Downloaded",
                _localizationService.GetResource("ActivityLog.Document.Downloaded"), document.Id, _workContext.CurrentCustomer.Id);

            // The saved name is Filename plus Extension, for example "Guide" + ".pdf" gives
            // "Guide.pdf".
            return new FileContentResult(document.DownloadBinary, contentType) { FileDownloadName = fileName + document.Extension };
        }

        /// <summary>
        /// A soft delete: it only stamps DeletedOnUtc and the deleting admin's id, then saves. The
        /// Download row and its bytes are left in place. Any exception yields success false with a
        /// generic localized message.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteOnlineNutritionistDocument(int documentId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            try
            {
                //appended file
                var document = _onlineNutritionistService.GetDocumentById(documentId);
                document.DeletedOnUtc = DateTime.UtcNow;
                document.DeletedByCustomerId = _workContext.CurrentCustomer.Id;
                _onlineNutritionistService.UpdateOnlineNutritionistDocument(document);

                _customerActivityService.InsertActivity("Document.Deleted",
                    _localizationService.GetResource("ActivityLog.Document.Deleted"), document.DownloadId, _workContext.CurrentCustomer.Id);

                return Json(new { success = true });
            }
            catch
            {
                return Json(new { success = false, message = _localizationService.GetResource("Admin.Customers.Files.DeleteError") });
            }
        }

        #endregion

        #region Export / Import

        /// <summary>
        /// Shares the List action name and is chosen by the exportspecialistsexcel-all form value.
        /// It applies the same filters as the list form, but with no paging.
        /// </summary>
        [HttpPost, ActionName("List")]
        [FormValueRequired("exportspecialistsexcel-all")]
        public ActionResult ExportExcelAll(OnlineNutritionistListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // The start date entered in the admin's time zone is converted to UTC.
            DateTime? startDateValue = (model.StartDate == null) ? (DateTime?)null
                : _dateTimeHelper.ConvertToUtcTime(model.StartDate.Value, _dateTimeHelper.CurrentTimeZone);

            // One day is added after conversion so the whole end day is covered. A date picked as
            // 10 March therefore reaches to the start of 11 March.
            DateTime? endDateValue = (model.EndDate == null) ? (DateTime?)null
                : _dateTimeHelper.ConvertToUtcTime(model.EndDate.Value, _dateTimeHelper.CurrentTimeZone).AddDays(1);

            // A 0 anywhere in the topic or session ids means "all", which is passed as null so
            // that filter is skipped. Both lists must be non-null here.
            var topicIds = !model.TopicIds.Contains(0) ? model.TopicIds : null;
            var sessionIds = !model.SessionIds.Contains(0) ? model.SessionIds : null;

            // pageIndex 0 with pageSize int.MaxValue fetches every match in a single page.
            var specialists = _onlineNutritionistService.GetAllOnlineNutritionists(startDateValue, endDateValue,
                firstName: model.CustomerFirstName, lastName: model.CustomerLastName, email: model.CustomerEmail,
                company: model.Company, countryId: model.CountryId, active: model.Active, topicIds: topicIds, sessionIds: sessionIds,
                pageIndex: 0, pageSize: int.MaxValue);

            try
            {
                byte[] bytes = _exportManager.ExportSpecialistsToXlsx(specialists);

                return File(bytes, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "specialists.xlsx");
            }
            catch (Exception exc)
            {
                ErrorNotification(exc);
                return RedirectToAction("List");
            }
        }

        /// <summary>
        /// selectedIds is a comma-separated id list. Empty entries are dropped, so "3,,7" becomes
        /// [3, 7]. A non-numeric entry makes Convert.ToInt32 throw before the try block is reached.
        /// </summary>
        [HttpPost]
        public ActionResult ExportSpecialistsExcelSelected(string selectedIds)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var specialists = new List<OnlineNutritionist>();
            if (!string.IsNullOrEmpty(selectedIds))
            {
                var ids = selectedIds
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => Convert.ToInt32(x))
                    .ToArray();
                specialists.AddRange(_onlineNutritionistService.GetOnlineNutritionistsByIds(ids));

                try
                {
                    byte[] bytes = _exportManager.ExportSpecialistsToXlsx(specialists);
                    return File(bytes, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "specialists.xlsx");
                }
                catch (Exception exc)
                {
                    // After an export error, control falls through to the redirect below with the
                    // error shown as a notification.
                    ErrorNotification(exc);
                }
            }
            else
            {
                // An empty selection produces no file, only a localized notification on the list
                // page.
                ErrorNotification(_localizationService.GetResource("Admin.Customers.Export.NoSelection"));
            }

            return RedirectToAction("List");
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Maps a treatment course to its model, using localized title, description and topic name.
        /// A missing service type gives 0 and an empty name. Otherwise the enum's description text
        /// is used as a resource key. The topic mapping and its topic must be loaded.
        /// </summary>
        private DoctorApplicationTreatmentCourseModel PrepareTreatmentCourseModel(OnlineNutritionistTreatmentCourse treatmentCourse)
        {
            return new DoctorApplicationTreatmentCourseModel
            {
                Id = treatmentCourse.Id,
                Cost = treatmentCourse.Cost,
                Description = treatmentCourse.GetLocalized(y => y.Description),
                Duration = treatmentCourse.Duration,
                Title = treatmentCourse.GetLocalized(y => y.Title),
                MedicalServiceTypeId = treatmentCourse.MedicalServiceTypeId.HasValue ? treatmentCourse.MedicalServiceTypeId.Value : 0,
                MedicalServiceType = treatmentCourse.MedicalServiceTypeId.HasValue ? _localizationService.GetResource(((MedicalServiceTypeEnum)treatmentCourse.MedicalServiceTypeId.Value).GetDescription().ToString()) : string.Empty,
                IsGroupService = treatmentCourse.IsGroupService,
                IsSpecialistsBoard = treatmentCourse.IsSpecialistsBoard,
                Active = treatmentCourse.Active,
                DisplayOrder = treatmentCourse.DisplayOrder,
                OnlineNutritionistTopicMappingId = treatmentCourse.OnlineNutritionistTopicMapping.Id,
                OnlineNutritionistTopic = treatmentCourse.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(y => y.Name),
            };
        }

        /// <summary>
        /// Produces the same values as EditCustomerReview, plus names and emails of both the
        /// reviewer and the nutritionist. Date and rating handling match that action.
        /// </summary>
        private CustomerReviewModel PrepareCustomerReviewModel(CustomerReview review)
        {
            return new CustomerReviewModel()
            {
                Id = review.Id,
                Content = review.Content,
                DateCreated = _dateTimeHelper.ConvertToUserTime(review.DateCreated, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                IsApproved = review.IsApproved,
                ConsQuality = review.ConsQuality.HasValue ? review.ConsQuality.Value : 0,
                WaitTimeRating = review.WaitTimeRating.HasValue ? review.WaitTimeRating.Value : 0,
                ConsultationId = review.ConsultationId.HasValue ? review.ConsultationId.Value : 0,
                OverAllRating = review.OverAllRating.HasValue ? review.OverAllRating.Value : 0,
                DoctorName = review.OnlineNutritionist.Customer.FullName,
                DoctorEmail = review.OnlineNutritionist.Customer.Email,
                CustomerName = review.Customer.FullName,
                CustomerEmail = review.Customer.Email,
            };
        }

        /// <summary>
        /// Repeats the mapping done inline in OnlineNutritionistDocumentGrid, including the title
        /// and extension split and the user-time date format.
        /// </summary>
        private OnlineNutritionistDocumentModel PrepareOnlineNutritionistDocumentModel(OnlineNutritionistDocument onlineNutritionistDocument)
        {
            return new OnlineNutritionistDocumentModel
            {
                Id = onlineNutritionistDocument.Id,
                DownloadGuid = onlineNutritionistDocument.Download?.DownloadGuid,
                DocumentTitle = System.IO.Path.GetFileNameWithoutExtension(onlineNutritionistDocument.DocumentTitle),
                DocumentExtension = System.IO.Path.GetExtension(onlineNutritionistDocument.DocumentTitle),
                CreatedOnUtc = _dateTimeHelper.ConvertToUserTime(onlineNutritionistDocument.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm")
            };
        }

        #endregion
    }
}
