/*
 * Admin pages and grid endpoints for four kinds of record: show-by options, online session types,
 * online nutritionist topics and customer reviews. Every action first checks a permission and
 * returns the access-denied view if it fails. Session types need ManageOnlineConsultationTypes,
 * and all other actions need ManageSpecialists. GET actions load an entity, fill a model through a
 * Prepare helper and render a view. POST actions validate, copy the form values onto the entity,
 * save them through _onlineNutritionistService and redirect, or show the form again on failure.
 * Grid actions turn the Kendo DataSourceRequest into service paging and return the current page as
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Doctors;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Messages;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Security;
using Albelio.Services;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Security;
using Albelio.Services.Customers;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        #region show by

        /// <summary>
        /// Shows the edit form for one show-by option; an unknown id sends the user back to the
        /// list instead of rendering an empty form.
        /// </summary>
        public ActionResult EditShowBy(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var liveConsultationSessionType =
                _onlineNutritionistService.GetOnlineNutritionistShowByById(id);

            if (liveConsultationSessionType == null)
                return RedirectToAction("ShowByList");

            var model = new OnlineNutritionistShowByModel();

            // Fills the blank model from the stored entity, so the view opens with the saved
            // values.
            PrepareShowByModel(model, liveConsultationSessionType);

            return View(model);
        }

        /// <summary>
        /// The attributes bind continueEditing from the submitted form, so the redirect after a
        /// save depends on which submit button was pressed.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditShowBy(OnlineNutritionistShowByModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var entity =
                _onlineNutritionistService.GetOnlineNutritionistShowByById(model.Id);

            // A missing entity is checked before validation, so nothing is validated or written
            // for an id that no longer exists.
            if (entity == null)
                return RedirectToAction("List");

            // Both name checks run one after another and each adds a model error, so an empty
            // system name and an empty public name are reported together; the IsValid test below
            // then blocks the save.
            if (string.IsNullOrWhiteSpace(model.SystemName))
            {
                ModelState.AddModelError("", "System name must not be empty!");
                ErrorNotification("System name must not be empty!", false);
            }

            if (string.IsNullOrWhiteSpace(model.PublicName))
            {
                ModelState.AddModelError("", "Public name must not be empty");
                ErrorNotification("Public name must not be empty", false);
            }

            if (ModelState.IsValid)
            {
                // Only the save is wrapped: an exception from the update becomes an error
                // notification and the form is shown again with the submitted values, rather than
                // an error page.
                try
                {
                    entity.SystemName = model.SystemName;
                    entity.PublicName = model.PublicName;
                    entity.DisplayOrder = model.DisplayOrder;
                    entity.Deleted = model.Deleted;
                    entity.Enabled = model.Enabled;

                    // All five fields are copied before this single update, so the update either
                    // stores the whole set or, if it throws, leads to the error path below.
                    _onlineNutritionistService.UpdateOnlineNutritionistShowBy(entity);

                    // The true flag is passed where a redirect follows; the error notifications in
                    // this action pass false because the same request renders the view.
                    SuccessNotification("Show-By option has been updated!", true);

                    if (continueEditing)
                    {
                        SaveSelectedTabName();
                        return RedirectToAction("EditShowBy", new { id = entity.Id });
                    }

                    return RedirectToAction("ShowByList");
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            // Reached when validation fails or the update throws; the posted model keeps the
            // user's input, and the helper receives the entity as well.
            PrepareShowByModel(model, entity);

            return View(model);
        }

        #endregion

        #region Online Session

        /// <summary>
        /// Renders the empty session-type list page; the rows are loaded separately by
        /// OnlineSessionListGrid.
        /// </summary>
        public ActionResult OnlineSessionList()
        {

            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOnlineConsultationTypes))
                return AccessDeniedView();

            // The deleted and enabled filter drop-downs are built from the two status enums, with
            // labels translated through the localization service.
            var model = new OnlineNutritionistSessionTypeListModel
            {
                AvailableDeleteStatuses = EnumHelper.ToSelectListWithTranslation<OnlineNutritionistDeletedStatus>(_localizationService, false),
                AvailableEnabledStatuses = EnumHelper.ToSelectListWithTranslation<OnlineNutritionistEnabledStatus>(_localizationService, false)
            };

            return View(model);
        }

        /// <summary>
        /// Serves one page of session types to the grid, filtered by creation date range, name,
        /// description and the deleted and enabled flags.
        /// </summary>
        [HttpPost]
        public ActionResult OnlineSessionListGrid(DataSourceRequest command, OnlineNutritionistSessionTypeListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOnlineConsultationTypes))
                return AccessDeniedView();

            // The start date the user picked is read in their current time zone and converted to
            // UTC to match the stored CreatedOnUtc; no date means no lower bound.
            DateTime? startDateValue = (model.StartDate == null)
                ? null
                : (DateTime?)_dateTimeHelper.ConvertToUtcTime(model.StartDate.Value, _dateTimeHelper.CurrentTimeZone);

            // One day is added after conversion, which moves the upper bound to the start of the
            // day after the chosen end date. Without it, records created later on the chosen end
            // day would fall past the bound.
            DateTime? endDateValue = (model.EndDate == null)
                ? null
                : (DateTime?)_dateTimeHelper.ConvertToUtcTime(model.EndDate.Value, _dateTimeHelper.CurrentTimeZone).AddDays(1);


            // The grid counts pages from 1 and the service from 0, so grid page 1 becomes
            // pageIndex 0. The model's Description filter is passed as the service's details
            // argument.
            var data = _onlineNutritionistService.GetAllOnlineNutritionistSessionTypes(createdFromUtc: startDateValue, createdToUtc: endDateValue,
                        name: model.Name, details: model.Description,
                        deleted: model.Deleted, enabled: model.Enabled,
                        pageIndex: command.Page - 1, pageSize: command.PageSize);

            // Total comes from the paged list's TotalCount rather than the page size, so the grid
            // can show the right number of pages.
            var gridModel = new DataSourceResult
            {
                Data = data.Select(x =>
                                       {
                                           return new OnlineNutritionistSessionTypeModel
                                               {
                                                   Id = x.Id,
                                                   Name = x.Name,
                                                   Enabled = x.Enabled,
                                                   Description = x.Details,
                                                   Deleted = x.Deleted,
                                                   CreatedDate = _dateTimeHelper.ConvertToUserTime(x.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)
                                               };
                                       }),
                Total = data.TotalCount
            };

            return new JsonResult { Data = gridModel };
        }

        /// <summary>
        /// Shows a blank create form; the null entity tells the helper there is no stored record to
        /// copy from.
        /// </summary>
        public ActionResult CreateOnlineSessionType()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOnlineConsultationTypes))
                return AccessDeniedView();

            var model = new OnlineNutritionistSessionTypeModel();

            PrepareOnlineSessionTypeModel(model, null);

            return View(model);

        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult CreateOnlineSessionType(OnlineNutritionistSessionTypeModel model, bool continueEditing, FormCollection form)
        {

            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOnlineConsultationTypes))
                return AccessDeniedView();

            // The required-name message is looked up by resource key and sent both to ModelState,
            // for the view, and to the notification area.
            if (string.IsNullOrWhiteSpace(model.Name))
            {
                ModelState.AddModelError("", _localizationService.GetResource("OnlineNutritionist.SessionType.Name.Required"));
                ErrorNotification(_localizationService.GetResource("OnlineNutritionist.SessionType.Name.Required"), false);
            }

            if (ModelState.IsValid)
            {
                // A new session type always starts as not deleted, whatever the form sent, and its
                // creation time is stamped here in UTC.
                var liveConsultationSessionType = new OnlineNutritionistSessionType
                    {
                        Name = model.Name,
                        Enabled = model.Enabled,
                        Details = model.Description,
                        Deleted = false,
                        CreatedOnUtc = DateTime.UtcNow
                    };

                // The insert has to run before the redirect below, because the redirect uses the
                // Id the new entity carries after it is inserted.
                _onlineNutritionistService.InsertOnlineNutritionistSessionType(liveConsultationSessionType);

                SuccessNotification(_localizationService.GetResource("OnlineNutritionist.SessionType.Added"), true);

                if (continueEditing)
                {
                    SaveSelectedTabName();
                    // Save-and-continue moves from the create page to the edit page of the record
                    // just created.
                    return RedirectToAction("EditSessionType", new { id = liveConsultationSessionType.Id });
                }
                else
                    return RedirectToAction("OnlineSessionList");

            }

            // Only reached when validation failed; no entity exists yet, so null is passed again.
            PrepareOnlineSessionTypeModel(model, null);
            return View(model);
        }

        /// <summary>
        /// Loads one session type for editing; an unknown id returns to the session-type list.
        /// </summary>
        public ActionResult EditSessionType(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOnlineConsultationTypes))
                return AccessDeniedView();

            var liveConsultationSessionType =
                _onlineNutritionistService.GetOnlineNutritionistSessionTypeById(id);

            if (liveConsultationSessionType == null)
                return RedirectToAction("OnlineSessionList");

            var model = new OnlineNutritionistSessionTypeModel();

            PrepareOnlineSessionTypeModel(model, liveConsultationSessionType);

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditSessionType(OnlineNutritionistSessionTypeModel model, bool continueEditing, FormCollection form)
        {
            // Unlike create, an edit can set Deleted directly from the form, so a session type can
            // be marked deleted or restored here.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOnlineConsultationTypes))
                return AccessDeniedView();

            var entity =
                _onlineNutritionistService.GetOnlineNutritionistSessionTypeById(model.Id);

            if (entity == null)
                return RedirectToAction("OnlineSessionList");

            if (string.IsNullOrWhiteSpace(model.Name))
            {
                ModelState.AddModelError("", _localizationService.GetResource("OnlineNutritionist.SessionType.Name.Required"));
                ErrorNotification(_localizationService.GetResource("OnlineNutritionist.SessionType.Name.Required"), false);
            }

            // The checks above add model errors, and any binding error already in ModelState also
            // blocks the save at this point.
            if (ModelState.IsValid)
            {
                try
                {
                    entity.Name = model.Name;
                    entity.Enabled = model.Enabled;
                    entity.Deleted = model.Deleted;
                    entity.Details = model.Description;

                    _onlineNutritionistService.UpdateOnlineNutritionistSessionType(entity);

                    SuccessNotification(_localizationService.GetResource("OnlineNutritionist.SessionType.Updated"), true);

                    if (continueEditing)
                    {
                        SaveSelectedTabName();
                        return RedirectToAction("EditSessionType", new { id = entity.Id });
                    }

                    return RedirectToAction("OnlineSessionList");
                }
                catch (Exception exc)
                {
                    // The exception message is shown as it is, and the form is displayed again
                    // with the submitted values.
                    ErrorNotification(exc.Message, false);
                }
            }

            PrepareOnlineSessionTypeModel(model, entity);

            return View(model);
        }

        #endregion

        #region Online nutritionist topics

        /// <summary>
        /// Renders the topic list page; only a deleted-status filter is offered, because topics
        /// have no enabled flag in these models.
        /// </summary>
        public ActionResult OnlineNutritionistTopicList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var model = new OnlineNutritionistTopicListModel
            {
                AvailableDeleteStatuses = EnumHelper.ToSelectListWithTranslation<OnlineNutritionistDeletedStatus>(_localizationService, false)
            };

            return View(model);
        }

        [HttpPost]
        public ActionResult OnlineNutritionistTopicListGrid(DataSourceRequest command, OnlineNutritionistTopicListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // The date bounds follow the same rule as the session-type grid: the start is
            // converted to UTC, and the end is converted and moved forward by one day.
            DateTime? startDateValue = (model.StartDate == null)
                ? null
                : (DateTime?)_dateTimeHelper.ConvertToUtcTime(model.StartDate.Value, _dateTimeHelper.CurrentTimeZone);

            DateTime? endDateValue = (model.EndDate == null)
                ? null
                : (DateTime?)_dateTimeHelper.ConvertToUtcTime(model.EndDate.Value, _dateTimeHelper.CurrentTimeZone).AddDays(1);


            // The grid's 1-based page number is reduced by one to give the service's pageIndex.
            var data = _onlineNutritionistService.GetAllOnlineNutritionistTopics(createdFromUtc: startDateValue, createdToUtc: endDateValue,
                        name: model.Name, details: model.Details,
                        deleted: model.Deleted,
                        pageIndex: command.Page - 1,
                        pageSize: command.PageSize);
            var gridModel = new DataSourceResult
            {
                Data = data.Select(x =>
                {
                    var itemModel = new OnlineNutritionistTopicModel();
                    itemModel.Id = x.Id;
                    // Name and Details are read through GetLocalized, so the grid shows the
                    // localized text where it exists, unlike the session-type grid, which shows
                    // the raw fields.
                    itemModel.Name = x.GetLocalized(y => y.Name);
                    itemModel.Details = x.GetLocalized(y => y.Details);
                    itemModel.Deleted = x.Deleted;
                    itemModel.CreatedDate = _dateTimeHelper.ConvertToUserTime(x.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                    return itemModel;
                }),
                Total = data.TotalCount
            };

            return new JsonResult { Data = gridModel };
        }

        /// <summary>
        /// Builds a blank topic form and adds a locale entry for each language from the language
        /// service, so translated names and details can be entered on create.
        /// </summary>
        public ActionResult CreateOnlineNutritionistTopic()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var model = new OnlineNutritionistTopicModel();

            PrepareOnlineNutritionistTopicModel(model, null);

            //locales
            AddLocales(_languageService, model.Locales);

            return View(model);


        }

        /// <summary>
        /// Topic validation uses a local flag and not ModelState, so model-binding errors do not
        /// block a save here; only the checks below decide it.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult CreateOnlineNutritionistTopic(OnlineNutritionistTopicModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            bool CanBeCreated = true;

            // The checks form an else-if chain, so only the first failure is reported. For
            // example, an empty name hides a bad display order in the same post.
            if (string.IsNullOrWhiteSpace(model.Name))
            {
                ErrorNotification(_localizationService.GetResource("OnlineNutritionist.Topic.Name.Required"), false);
                CanBeCreated = false;
            }

            else if ((model.DisplayOrder < 1) || (model.DisplayOrder > int.MaxValue))
            {
                ErrorNotification(_localizationService.GetResource("OnlineNutritionist.Topic.DisplayOrder.Required"), false);
                CanBeCreated = false;
            }
            else if (_onlineNutritionistService.OnlineNutritionistTopicDisplayOrderIsAlreadyUsed(model.DisplayOrder, null))
            {
                ErrorNotification(_localizationService.GetResource("Admin.OnlineNutritionist.Topic.DisplayOrder.NotUnique"), false);
                CanBeCreated = false;
            }

            if (CanBeCreated)
            {
                // PictureId is not copied on create; it is only set by the edit action.
                var topic = new OnlineNutritionistTopic
                {

                    Name = model.Name,
                    Details = model.Details,
                    Deleted = false,
                    CreatedOnUtc = DateTime.UtcNow,
                    DisplayOrder = model.DisplayOrder
                };

                // The topic is inserted before its locales are saved, so UpdateLocalesTopic
                // receives a topic that already carries the Id the insert assigned, and the
                // redirect below uses that Id too.
                _onlineNutritionistService.InsertOnlineNutritionistTopic(topic);

                UpdateLocalesTopic(topic, model);

                SuccessNotification(_localizationService.GetResource("OnlineNutritionist.Topic.Added"), true);

                if (continueEditing)
                {
                    SaveSelectedTabName();
                    return RedirectToAction("EditOnlineNutritionistTopic", new { id = topic.Id });
                }
                else
                    return RedirectToAction("OnlineNutritionistTopicList");
            }

            // If we got this far, something failed, redisplay form
            PrepareOnlineNutritionistTopicModel(model, null);
            return View(model);
        }

        /// <summary>
        /// Loads a topic for editing and fills one locale entry per language with that language's
        /// stored name and details.
        /// </summary>
        public ActionResult EditOnlineNutritionistTopic(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var onlineNutritionistTopic =
                _onlineNutritionistService.GetOnlineNutritionistTopicById(id);

            if (onlineNutritionistTopic == null)
                return RedirectToAction("OnlineNutritionistTopicList");


            var model = new OnlineNutritionistTopicModel();

            PrepareOnlineNutritionistTopicModel(model, onlineNutritionistTopic);

            //locales
            AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                locale.Name = onlineNutritionistTopic.GetLocalized(x => x.Name, languageId, false, false);
                locale.Details = onlineNutritionistTopic.GetLocalized(x => x.Details, languageId, false, false);
            });


            return View(model);

        }

        /// <summary>
        /// Validates a topic edit with the same chain as create, but checks display order
        /// uniqueness with the topic's own id, so an unchanged display order passes.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditOnlineNutritionistTopic(OnlineNutritionistTopicModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var topic = _onlineNutritionistService.GetOnlineNutritionistTopicById(model.Id);

            if (topic == null)
                return RedirectToAction("OnlineNutritionistTopicList");

            var canBeUpdated = true;

            if (string.IsNullOrWhiteSpace(model.Name))
            {
                ErrorNotification(_localizationService.GetResource("OnlineNutritionist.Topic.Name.Required"), false);
                canBeUpdated = false;
            }
            else if ((model.DisplayOrder < 1) || (model.DisplayOrder > int.MaxValue))
            {
                ErrorNotification(_localizationService.GetResource("OnlineNutritionist.Topic.DisplayOrder.Required"), false);
                canBeUpdated = false;
            }
            else if (_onlineNutritionistService.OnlineNutritionistTopicDisplayOrderIsAlreadyUsed(model.DisplayOrder, model.Id))
            {
                ErrorNotification(_localizationService.GetResource("Admin.OnlineNutritionist.Topic.DisplayOrder.NotUnique"), false);
                canBeUpdated = false;
            }

            // Only a change from not deleted to deleted is checked. If the topic is still mapped,
            // the request stops with a persisted warning and a redirect, and none of the other
            // posted changes are saved, even when they were valid.
            if ((!topic.Deleted) && model.Deleted)
            {
                var isMapped = _onlineNutritionistService.OnlineNutritionistTopicIsMapped(topic.Id);
                if (isMapped)
                {
                    ErrorNotification(_localizationService.GetResource("OnlineNutritionist.Topic.Delete.Warning"), true);
                    return RedirectToAction("EditOnlineNutritionistTopic", new { id = topic.Id });
                }
            }

            if (canBeUpdated)
            {
                try
                {
                    // Name, deletion flag, details, picture and display order are copied onto the
                    // tracked entity, then the base record is updated before the locales.
                    topic.Name = model.Name;
                    topic.Deleted = model.Deleted;
                    topic.Details = model.Details;
                    topic.PictureId = model.PictureId;
                    topic.DisplayOrder = model.DisplayOrder;

                    _onlineNutritionistService.UpdateOnlineNutritionistTopic(topic);

                    // Localized values are written after the base update, so a failure in the base
                    // update skips them through the catch below.
                    UpdateLocalesTopic(topic, model);

                    SuccessNotification(_localizationService.GetResource("OnlineNutritionist.Topic.Updated"), true);

                    if (continueEditing)
                    {
                        SaveSelectedTabName();
                        return RedirectToAction("EditOnlineNutritionistTopic", new { id = topic.Id });
                    }

                    return RedirectToAction("OnlineNutritionistTopicList");
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            // If we got this far, something failed, redisplay form
            PrepareOnlineNutritionistTopicModel(model, topic);

            return View(model);
        }

        /// <summary>
        /// Swaps a topic's display order with that of the topic returned by
        /// GetNextOnlineNutritionistTopicById. For example, order 3 next to order 5 becomes 5 and
        /// 3.
        /// </summary>
        [HttpPost]
        public ActionResult MoveOnlineNutritionistTopicDown(int topicId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // Any exception, including a missing topic or a missing neighbour when DisplayOrder is
            // read, is turned into a JSON result with success false, not an error page.
            try
            {
                var topic = _onlineNutritionistService.GetOnlineNutritionistTopicById(topicId);

                var nextTopic = _onlineNutritionistService.GetNextOnlineNutritionistTopicById(topicId, topic.DisplayOrder);

                // The current value is kept in a temporary variable before it is overwritten,
                // because the neighbour must receive the topic's old order.
                var currentDisplayOrder = topic.DisplayOrder;
                topic.DisplayOrder = nextTopic.DisplayOrder;
                nextTopic.DisplayOrder = currentDisplayOrder;

                // The two topics are saved in two separate update calls, one after the other.
                _onlineNutritionistService.UpdateOnlineNutritionistTopic(topic);
                _onlineNutritionistService.UpdateOnlineNutritionistTopic(nextTopic);

                return Json(new { success = true });
            }
            catch
            {
                return Json(new { success = false });
            }
        }

        /// <summary>
        /// Mirror of the move-down action: swaps the display order with the topic returned by
        /// GetPreviousOnlineNutritionistTopicById, with the same exception handling.
        /// </summary>
        [HttpPost]
        public ActionResult MoveOnlineNutritionistTopicUp(int topicId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            try
            {
                var topic = _onlineNutritionistService.GetOnlineNutritionistTopicById(topicId);

                var previousTopic = _onlineNutritionistService.GetPreviousOnlineNutritionistTopicById(topicId, topic.DisplayOrder);


                var currentDisplayOrder = topic.DisplayOrder;
                topic.DisplayOrder = previousTopic.DisplayOrder;
                previousTopic.DisplayOrder = currentDisplayOrder;

                _onlineNutritionistService.UpdateOnlineNutritionistTopic(topic);
                _onlineNutritionistService.UpdateOnlineNutritionistTopic(previousTopic);

                return Json(new { success = true });
            }
            catch
            {
                return Json(new { success = false });
            }

        }

        #endregion

        #region Customer Review

        /// <summary>
        /// Renders the review list page with an empty filter model; rows come from
        /// ListCustomerReviewsSelect.
        /// </summary>
        public ActionResult ListCustomerReviews()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            CustomerReviewListModel model = new CustomerReviewListModel();

            return View(model);
        }

        /// <summary>
        /// Returns one page of customer reviews filtered by content, date range, approval, doctor
        /// and customer names and consultation id.
        /// </summary>
        [HttpPost]
        public ActionResult ListCustomerReviewsSelect(DataSourceRequest command, CustomerReviewListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();


            // The grid's 1-based page number is reduced by one to give the service's pageIndex.
            // Here the date filters are passed as they are, without the time-zone conversion used
            // by the other grids.
            var reviews = _doctorService.CustomerReview(customerReviewContent: model.Content, customerReviewDateCreated: model.DateCreated, customerReviewDateEnd: model.DateEnd, approved: model.IsApproved, doctorFirstName: model.DoctorFirstName,
                doctorLastName: model.DoctorLastName, customerFirstName: model.CustomerFirstName,
                customerLastName: model.CustomerLastName, type: 0,
                consultationId: model.ConsultationId,
                pageIndex: command.Page - 1,
                pageSize: command.PageSize);

            var gridModel = new DataSourceResult
            {
                Data = reviews.Select(x =>
                {
                    var itemModel = new CustomerReviewModel();
                    itemModel.Id = x.Id;
                    itemModel.Content = x.Content;
                    // This date string is formatted without an explicit culture, so it follows the
                    // current culture, while the other grids use the invariant culture.
                    itemModel.DateCreated = _dateTimeHelper.ConvertToUserTime(x.DateCreated, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm");
                    itemModel.IsApproved = x.IsApproved;
                    // A missing rating or consultation id becomes 0 in the model, so the grid
                    // shows 0 rather than an empty cell.
                    itemModel.ConsQuality = x.ConsQuality.HasValue ? x.ConsQuality.Value : default(int);
                    itemModel.WaitTimeRating = x.WaitTimeRating.HasValue ? x.WaitTimeRating.Value : default(int);
                    itemModel.ConsultationId = x.ConsultationId.HasValue ? (int)x.ConsultationId : default(int);
                    itemModel.OverAllRating = x.OverAllRating.HasValue ? x.OverAllRating.Value : default(int);
                    // The doctor's name and email are read through the review's OnlineNutritionist
                    // and its Customer, and the reviewer's through the review's own Customer.
                    itemModel.DoctorName = x.OnlineNutritionist.Customer.FullName;
                    itemModel.DoctorEmail = x.OnlineNutritionist.Customer.Email;
                    itemModel.CustomerName = x.Customer.FullName;
                    itemModel.CustomerEmail = x.Customer.Email;
                    return itemModel;
                }),
                Total = reviews.TotalCount
            };

            // Uses the controller's Json helper, where the other grids build a JsonResult by hand;
            // both return the DataSourceResult the grid reads.
            return Json(gridModel);
        }

        #endregion
    }
}
