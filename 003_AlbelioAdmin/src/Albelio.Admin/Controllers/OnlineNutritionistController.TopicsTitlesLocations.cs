/*
 * Admin actions that assign topics to a nutritionist, manage professional titles, and create
 * locations. Every action method first checks the ManageSpecialists permission and returns the
 * access-denied view when it fails. Saving and deleting a topic mapping are both posted under the
 * EditOnlineNutritionist action name. The FormValueRequired attribute picks the handler from the
 * prefix of the clicked button's form key, and the mapping id is read from that key's suffix.
 * Titles and locations use a list page, a JSON grid endpoint for paging, and create/edit posts
 * that store the entity and then save per-language values through a locale helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        #region Nutritionist Topics

        /// <summary>
        /// Builds the add-topic form for one nutritionist: a dropdown of the topics not yet mapped
        /// to that nutritionist. An unknown nutritionist id sends the user back to the List page.
        /// </summary>
        public ActionResult AddTopicToNutritionistDetails(int nutritionistId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var nutritionist = _onlineNutritionistService.GetOnlineNutritionistById(nutritionistId);
            if (nutritionist == null)
                return RedirectToAction("List");

            var model = new OnlineNutrutionistXTopicAddNewModel
            {
                NutritionistId = nutritionist.Id
            };

            var topics = _onlineNutritionistService.GetOnlineNutritionistTopics(false, false);
            // The placeholder is inserted at index 0 before any topic is appended, so it is always
            // the first option; its value is "0".
            model.AvailableTopics.Insert(0, new SelectListItem
            {
                Text = _localizationService.GetResource("Admin.AvailableTopics.Select"),
                Value = "0"
            });

            if (topics.Count > 0)
            {
                foreach (var topic in topics)
                {
                    // A topic that already has a mapping falls into the empty branch and is
                    // skipped, so only unassigned topics are offered. For example, with topics 1,
                    // 2 and 3 and topic 2 already mapped, the options are the placeholder, 1 and
                    // 3.
                    if (nutritionist.OnlineNutritionistTopicMappings.Any() && nutritionist.OnlineNutritionistTopicMappings.FirstOrDefault(c => c.OnlineNutritionistTopicId == topic.Id) != null)
                    {

                    }
                    else
                    {
                        model.AvailableTopics.Add(new SelectListItem
                        {
                            Text = topic.GetLocalized(x => x.Name),
                            Value = topic.Id.ToString()
                        });
                    }

                }
            }

            return View(model);
        }

        /// <summary>
        /// Validates the nutritionist and the chosen topic, rejects a topic that is already mapped,
        /// then inserts the mapping and returns to the nutritionist's edit page. Error paths go
        /// back to the add form with the same nutritionistId, so the GET action rebuilds the
        /// dropdown.
        /// </summary>
        [HttpPost]
        public ActionResult AddTopicToNutritionistDetails(OnlineNutrutionistXTopicAddNewModel model, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var nutritionist = _onlineNutritionistService.GetOnlineNutritionistById(model.NutritionistId);
            if(nutritionist == null)
            {
                ErrorNotification(_localizationService.GetResource("Admin.AvailableTopics.SpecialistError"));
                return RedirectToAction("List");
            }

            var topic = _onlineNutritionistService.GetOnlineNutritionistTopicById(model.TopicId);
            if(topic == null)
            {
                ErrorNotification(_localizationService.GetResource("Admin.AvailableTopics.SelectError"));
                return RedirectToAction("AddTopicToNutritionistDetails", new { nutritionistId = model.NutritionistId });
            }

            // The duplicate check is repeated here because the dropdown was filtered when the page
            // was rendered, and a mapping may have been added since then.
            var nutritionistTopicMapping = nutritionist.OnlineNutritionistTopicMappings.Any()
                ?  nutritionist.OnlineNutritionistTopicMappings.FirstOrDefault(c => c.OnlineNutritionistTopicId == model.TopicId)
                : null;

            if (nutritionistTopicMapping != null)
            {
                ErrorNotification(_localizationService.GetResource("Admin.SpecialistTopics.TopicAlreadyExist"));
                return RedirectToAction("AddTopicToNutritionistDetails", new { nutritionistId = model.NutritionistId });
            }

            // New mappings always start enabled and stamped with the current UTC time; only Marked
            // comes from the form.
            var nutritionistTopic = new OnlineNutritionistTopicMapping()
            {
                OnlineNutritionistTopicId = model.TopicId,
                OnlineNutritionistId = nutritionist.Id,
                Marked = model.Marked,
                Enabled = true,
                CreatedOnUtc = DateTime.UtcNow
            };

            _onlineNutritionistService.InsertOnlineNutritionistTopicMapping(nutritionistTopic);

            return RedirectToAction("EditOnlineNutritionist", new { id = nutritionist.Id });
        }

        /// <summary>
        /// Handles EditOnlineNutritionist posts in which a form key starts with btnSaveTopicItem.
        /// It updates the Enabled and Marked flags of one topic mapping and re-renders the edit
        /// view.
        /// </summary>
        [HttpPost, ActionName("EditOnlineNutritionist")]
        [FormValueRequired(FormValueRequirement.StartsWith, "btnSaveTopicItem")]
        public ActionResult EditOnlineNutritionistTopicAssignment(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var nutritionist = _onlineNutritionistService.GetOnlineNutritionistById(id);
            if (nutritionist == null)
                return RedirectToAction("List");
            
            var topicId = 0;
            var form = this.Request.Form;
            // Prefix matching ignores case, and only the first matching key is used.
            var keyValue = form.AllKeys.FirstOrDefault(x => x.StartsWith("btnSaveTopicItem", StringComparison.InvariantCultureIgnoreCase));

            if (keyValue == null)
            {
                ErrorNotification(_localizationService.GetResource("Admin.SpecialtyMapping.Error"));
                return RedirectToAction("EditOnlineNutritionist", new { id = id });
            }

            // The suffix after the prefix is parsed as an integer, so "btnSaveTopicItem42" gives
            // 42. It is compared with the mapping's own Id rather than its topic id. A non-numeric
            // suffix makes Convert.ToInt32 throw, because no TryParse is used.
            topicId = Convert.ToInt32(keyValue.Substring("btnSaveTopicItem".Length));
            var nutritionistTopic = nutritionist.OnlineNutritionistTopicMappings.FirstOrDefault(x => x.Id == topicId);

            if (nutritionistTopic == null)
            {
                ErrorNotification(_localizationService.GetResource("Admin.SpecialtyMapping.NotFound.Error"));
                return RedirectToAction("EditOnlineNutritionist", new { id = id });
            }

            bool topicEnabled;
            // The flags are read from the fields topicEnabled{id} and pvTopicMarked{id}. A missing
            // field, or any value bool.TryParse rejects, keeps the mapping's current value.
            if (!bool.TryParse(form["topicEnabled" + topicId], out topicEnabled))
                topicEnabled = nutritionistTopic.Enabled;

            bool topicMarked;
            if (!bool.TryParse(form["pvTopicMarked" + topicId], out topicMarked))
                topicMarked = nutritionistTopic.Marked;

            // Marked is set on the entity here, but the Update call below is reached only if the
            // disable check passes.
            nutritionistTopic.Marked = topicMarked;

            if (!topicEnabled)
            {
                // Counts the enabled mappings whose topic is not deleted. If exactly one is found,
                // the disable request is refused. For example, with mapping A enabled and mapping
                // B disabled, the count is 1, so disabling A is rejected. A count of 0 does not
                // block the update.
                var anyEnabledTopics = nutritionist.OnlineNutritionistTopicMappings.Count(x => x.Enabled && !x.OnlineNutritionistTopic.Deleted);
                if (anyEnabledTopics == 1)
                {
                    ErrorNotification(_localizationService.GetResource("Admin.LastActiveSpecialty.Inactivate.Error"));
                    return RedirectToAction("EditOnlineNutritionist", new { id = id });
                }
            }

            nutritionistTopic.Enabled = topicEnabled;
            _onlineNutritionistService.UpdateOnlineNutritionistTopicMapping(nutritionistTopic);
            // The edit view is returned directly rather than through a redirect, so the model must
            // be fully rebuilt from the nutritionist after the update.
            var model = new OnlineNutritionistDetailsModel();
            PrepareOnlineNutritionistModel(model, nutritionist, false);
            SaveSelectedTabName("", false);

            return View(model);
        }

        /// <summary>
        /// Handles EditOnlineNutritionist posts whose form key starts with btnDeleteTopicItem. It
        /// deletes one topic mapping, using the same key-suffix parsing as the save handler.
        /// </summary>
        [HttpPost, ActionName("EditOnlineNutritionist")]
        [FormValueRequired(FormValueRequirement.StartsWith, "btnDeleteTopicItem")]
        public ActionResult DeleteOnlineNutritionistTopic(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var nutritionist = _onlineNutritionistService.GetOnlineNutritionistById(id);
            if (nutritionist == null)
                return RedirectToAction("List");

            var topicMappingId = 0;
            var form = this.Request.Form;
            var keyValue = form.AllKeys.FirstOrDefault(x => x.StartsWith("btnDeleteTopicItem", StringComparison.InvariantCultureIgnoreCase));

            if (keyValue == null)
            {
                ErrorNotification(_localizationService.GetResource("Admin.SpecialtyMapping.Error"));
                return RedirectToAction("EditOnlineNutritionist", new { id = id });
            }

            // As in the save handler, the suffix is the mapping Id, and a non-numeric suffix
            // throws.
            topicMappingId = Convert.ToInt32(keyValue.Substring("btnDeleteTopicItem".Length));
            var nutritionistTopicMapping = nutritionist.OnlineNutritionistTopicMappings.FirstOrDefault(x => x.Id == topicMappingId);

            if (nutritionistTopicMapping == null)
            {
                ErrorNotification(_localizationService.GetResource("Admin.SpecialtyMapping.NotFound.Error"));
                return RedirectToAction("EditOnlineNutritionist", new { id = id });
            }

            // Deletion is refused while any treatment course refers to this mapping. The check
            // runs before the delete, so nothing is removed on refusal.
            var anyRelatedTreatmentCourses = _onlineNutritionistService.AnyOnlineNutritionistTreatmentCoursesByTopicMappingId(topicMappingId);
            if (anyRelatedTreatmentCourses)
            {
                ErrorNotification(_localizationService.GetResource("OnlineNutritionist.Topic.Delete.Error"));
                return RedirectToAction("EditOnlineNutritionist", new { id = id });
            }

            _onlineNutritionistService.DeleteOnlineNutritionistTopicMapping(nutritionistTopicMapping);

            SuccessNotification(_localizationService.GetResource("OnlineNutritionist.Topic.Delete.Success"));
            var model = new OnlineNutritionistDetailsModel();
            PrepareOnlineNutritionistModel(model, nutritionist, false);
            SaveSelectedTabName("", false);

            return View(model);
        }

        #endregion

        #region Professional Title

        /// <summary>
        /// Renders only the list page; its rows are fetched separately from ProfessionalTitlesGrid.
        /// </summary>
        public ActionResult ProfessionalTitlesList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            return View();
        }

        [HttpPost]
        public ActionResult ProfessionalTitlesGrid(DataSourceRequest command)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // The grid's page number starts at 1 and the service's pageIndex starts at 0, so grid
            // page 1 is requested as pageIndex 0.
            var professionalTitles = _onlineNutritionistService.GetProfessionalTitles(active: null,
                pageIndex: command.Page - 1, pageSize: command.PageSize);

            // Total comes from TotalCount, the size of the full result, so the grid pager can
            // count pages beyond the current one.
            var gridModel = new DataSourceResult
            {
                Data = professionalTitles.Select(x =>
                {
                    // Title is shown in the current language through GetLocalized.
                    return new ProfessionalTitleModel
                    {
                        Id = x.Id,
                        Title = x.GetLocalized(pt => pt.Title),
                        Active = x.Active
                    };
                }),
                Total = professionalTitles.TotalCount
            };

            return Json(gridModel);
        }

        public ActionResult CreateProfessionalTitle()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // AddLocales adds one empty locale entry per language, so the form shows a Title input
            // for each.
            var model = new ProfessionalTitleModel();
            //locales
            AddLocales(_languageService, model.Locales);

            return View(model);
        }

        /// <summary>
        /// continueEditing is bound by ParameterBasedOnFormName from whether the save-continue
        /// button was posted. It decides between staying on the edit page and returning to the
        /// list.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult CreateProfessionalTitle(ProfessionalTitleModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            if (ModelState.IsValid)
            {
                var professionalTitle = new ProfessionalTitle
                {
                    Title = model.Title,
                    Active = model.Active
                };

                // The title is inserted before its localized values are saved and before the
                // redirect, both of which use the stored entity and its Id.
                _onlineNutritionistService.InsertProfessionalTitle(professionalTitle);
                UpdateLocalesProfessionalTitle(professionalTitle, model);

                SuccessNotification(_localizationService.GetResource("Admin.ProfessionalTitle.Added"));
                if (continueEditing)
                {
                    return RedirectToAction("EditProfessionalTitle", new { id = professionalTitle.Id });
                }
                else
                {
                    return RedirectToAction("ProfessionalTitlesList");
                }
            }

            // if we got this far, something failed, redisplay form
            return View(model);
        }
        
        /// <summary>
        /// Loads a title into the edit form, filling each language's locale entry from that
        /// language's stored localized Title. An unknown id returns to the list.
        /// </summary>
        public ActionResult EditProfessionalTitle(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var professionalTitle = _onlineNutritionistService.GetProfessionalTitleById(id);
            if (professionalTitle == null)
                return RedirectToAction("ProfessionalTitlesList");

            var model = new ProfessionalTitleModel
            {
                Id = professionalTitle.Id,
                Title = professionalTitle.Title,
                Active = professionalTitle.Active
            };
            //locales
            AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                locale.Title = professionalTitle.GetLocalized(x => x.Title, languageId, false, false);
            });

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult EditProfessionalTitle(ProfessionalTitleModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // The title is loaded before the ModelState check, so an unknown id redirects even
            // when the posted model is invalid.
            var professionalTitle = _onlineNutritionistService.GetProfessionalTitleById(model.Id);
            if (professionalTitle == null)
                return RedirectToAction("ProfessionalTitlesList");

            if (ModelState.IsValid)
            {
                // The base Title and Active come straight from the form; the localized titles are
                // written separately afterwards.
                professionalTitle.Title = model.Title;
                professionalTitle.Active = model.Active;

                _onlineNutritionistService.UpdateProfessionalTitle(professionalTitle);

                UpdateLocalesProfessionalTitle(professionalTitle, model);

                SuccessNotification(_localizationService.GetResource("Admin.ProfessionalTitle.Updated"));
                if (continueEditing)
                {
                    return RedirectToAction("EditProfessionalTitle", new { id = professionalTitle.Id });
                }
                else
                {
                    return RedirectToAction("ProfessionalTitlesList");
                }
            }

            return View(model);
        }

        /// <summary>
        /// Writes each locale entry's Title as that language's localized value for the title.
        /// NonAction keeps MVC from routing requests to it; the create and edit posts call it after
        /// the entity is stored.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesProfessionalTitle(ProfessionalTitle professionalTitle, ProfessionalTitleModel model)
        {
            foreach (var localized in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(professionalTitle,
                                                           x => x.Title,
                                                           localized.Title,
                                                           localized.LanguageId);
            }
        }

        #endregion

        #region Location

        /// <summary>
        /// Renders only the list page; its rows come from LocationsGrid.
        /// </summary>
        public ActionResult LocationsList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            return View();
        }

        [HttpPost]
        public ActionResult LocationsGrid(DataSourceRequest command)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // Grid pages start at 1 and the service's pageIndex starts at 0, the same shift as in
            // the titles grid.
            var locations = _onlineNutritionistService.GetLocations(enabled: null,
                pageIndex: command.Page - 1, pageSize: command.PageSize);

            var gridModel = new DataSourceResult
            {
                Data = locations.Select(x =>
                {
                    // Each row carries the localized name and a creation time converted from UTC
                    // to the user's time zone. The time is formatted with the invariant culture as
                    // day/month/year hours:minutes, so the text does not depend on the server
                    // culture.
                    return new LocationModel()
                    {
                        Id = x.Id,
                        Name = x.GetLocalized(y => y.Name),
                        Enabled = x.Enabled,
                        CreatedOn = _dateTimeHelper.ConvertToUserTime(x.CreatedOnUtc, DateTimeKind.Utc)
                            .ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)
                    };
                }),
                Total = locations.TotalCount
            };

            return Json(gridModel);
        }

        /// <summary>
        /// Prepares the create-location form with every nutritionist, including the Active flag, as
        /// choices to assign to the new location.
        /// </summary>
        public ActionResult CreateLocation()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var model = new LocationModel
            {
                AvailableOnlineNutritionists = _onlineNutritionistService.GetAllOnlineNutritionists()
                    .Select(x => new OnlineNutritionistModel()
                    {
                        Id = x.Id,
                        CustomerFirstName = x.FirstName,
                        CustomerLastName = x.LastName,
                        Active = x.Active
                    }).ToList()
            };

            //locales
            AddLocales(_languageService, model.Locales);

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult CreateLocation(LocationModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            if (ModelState.IsValid)
            {
                // CreatedOnUtc is set on the server; the remaining location fields are copied from
                // the form.
                var location = new Location
                {
                    Name = model.Name,
                    Address = model.Address,
                    PhoneNumber = model.PhoneNumber,
                    Schedule = model.Schedule,
                    Enabled = model.Enabled,
                    CreatedOnUtc = DateTime.UtcNow
                };

                // Each selected nutritionist id becomes one link row on the location's own
                // collection, with duplicates kept. The rows are passed to InsertLocation together
                // with the location. LocationId is read from the location before it is inserted.
                foreach (int onlineNutritionistId in model.AssignedOnlineNutritionistsSelectedIds)
                {
                    location.OnlineNutritionistLocations.Add(new OnlineNutritionistLocation()
                    {
                        LocationId = location.Id,
                        OnlineNutritionistId = onlineNutritionistId
                    });
                }

                // Insert happens before the locale save and the redirect, both of which use the
                // stored location and its Id.
                _onlineNutritionistService.InsertLocation(location);
                UpdateLocalesLocation(location, model);

                SuccessNotification(_localizationService.GetResource("Admin.OnlineNutritionist.Location.Added"));
                if (continueEditing)
                {
                    return RedirectToAction("EditLocation", new {id = location.Id});
                }
                else
                {
                    return RedirectToAction("LocationsList");
                }
            }

            // if we got this far, something failed, redisplay form
            return View(model);
        }

        #endregion
    }
}
