/*
 * Holds the injected services and settings of the admin controller for online nutritionists, plus
 * the helper methods its actions share. The constructor stores each dependency in a readonly
 * field, and that is the only state the helpers read. Three mapping helpers copy a show-by option,
 * a session type or a topic into its view model, and leave the model untouched when the entity is
 * null. Other helpers list the flag images, turn an enum into dropdown items, and save
 * per-language values of a nutritionist or a language entry through the localized entity service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Globalization;

using Albelio.Admin.Validators;
using Albelio.Admin.Models.Customers;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Companies;
using Albelio.Core.Domain.Doctors;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Security;

using Albelio.Core.Domain.Seo;
using Albelio.Services.Common;
using Albelio.Services.Companies;
using Albelio.Services.Security;
using Albelio.Services.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Directory;
using Albelio.Services.Doctors;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Media;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.ExportImport;
using Albelio.Services.MedicalAssistants;
using Albelio.Services.Messages;
using Albelio.Services.Seo;
using Albelio.Services.Configuration;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Services.Events;
using Albelio.Services.Catalog;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        #region Ctor

        /// <summary>
        /// Being a const, this value is fixed at compile time and copied into each place that uses
        /// it, so it can't be changed through settings.
        /// </summary>
        private const int ONE_OFF_CONSULTATION_DURATION_DEFAULT = 30;

        /// <summary>
        /// Each dependency field is assigned once in the constructor and, being readonly, can't be
        /// swapped later.
        /// </summary>
        private readonly ICustomerService _customerService;
        private readonly IPermissionService _permissionService;
        private readonly ICountryService _countryService;
        private readonly IStateProvinceService _stateProvinceService;
        private readonly ILocalizationService _localizationService;
        private readonly IGeoLookupService _geoLookupService;
        private readonly IWorkContext _workContext;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly IPriceFormatter _priceFormatter;
        private readonly IMedicalAssistantService _medicalAssistantService;
        private readonly IMessageInboxService _messageInboxService;
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly ILocalizedEntityService _localizedEntityService;
        private readonly ILanguageService _languageService;
        private readonly IExportManager _exportManager;
        private readonly ICustomerRegistrationService _customerRegistrationService;
        private readonly CustomerSettings _customerSettings;
        private readonly CountrySettings _countrySettings;
        private readonly ICompanyService _companyService;
        private readonly IEventPublisher _eventPublisher;
        private readonly LocalizationSettings _localizationSettings;
        private readonly OnlinePractitionerSettings _onlinePractitionerSettings;

        /// <summary>
        /// Another controller is taken as a constructor dependency rather than created here, so
        /// this controller uses whatever instance the container supplies.
        /// </summary>
        private readonly CustomerController _customerController;

        private readonly IStoreContext _storeContext;

        private readonly ISettingService _settingService;
        private readonly StoreInformationSettings _storeInformationSettings;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IDownloadService _downloadService;
        private readonly INotificationsHubService _notificationsHubService;
        private readonly IDoctorService _doctorService;
        private readonly IUrlRecordService _urlRecordService;
        private readonly IConsultationService _consultationService;

        #endregion

        #region Constructors
        /// <summary>
        /// No argument is checked for null; each is stored as given, so a missing registration
        /// shows up only when a helper or action first uses that field.
        /// </summary>
        public OnlineNutritionistController(ICustomerService customerService,
            IPermissionService permissionService, ICountryService countryService,
            IStateProvinceService stateProvinceService, ILocalizationService localizationService,
            IWorkContext workContext, IDateTimeHelper dateTimeHelper, IPriceFormatter priceFormatter,
            IDoctorService doctorService, IOnlineNutritionistService onlineNutritionistService,
            IDownloadService downloadService, IUrlRecordService urlRecordService,
            IGeoLookupService geoLookupService, IMedicalAssistantService medicalAssistantService,
            IMessageInboxService messagesInboxService, ICustomerActivityService customerActivityService,
            IGenericAttributeService genericAttributeService, ILocalizedEntityService localizedEntityService,
            ILanguageService languageService, IExportManager exportManager, ICustomerRegistrationService customerRegistrationService,
            CustomerSettings customerSettings, CountrySettings countrySettings,
            ICompanyService companyService, IEventPublisher eventPublisher, LocalizationSettings localizationSettings,
            OnlinePractitionerSettings onlinePractitionerSettings, CustomerController customerController,
            IStoreContext storeContext, ISettingService settingService,
            StoreInformationSettings storeInformationSettings,
            IWorkflowMessageService workflowMessageService, INotificationsHubService notificationsHubService,
	        IConsultationService consultationService)
        {
            _customerService = customerService;
            _permissionService = permissionService;
            _countryService = countryService;
            _stateProvinceService = stateProvinceService;
            _localizationService = localizationService;
            _workContext = workContext;
            _dateTimeHelper = dateTimeHelper;
            _priceFormatter = priceFormatter;
            _doctorService = doctorService;
            _onlineNutritionistService = onlineNutritionistService;
            _downloadService = downloadService;
            _urlRecordService = urlRecordService;
            _geoLookupService = geoLookupService;
            _medicalAssistantService = medicalAssistantService;
            // The parameter is spelled messagesInboxService but fills _messageInboxService;
            // renaming either one means updating this assignment.
            _messageInboxService = messagesInboxService;
            _customerActivityService = customerActivityService;
            _genericAttributeService = genericAttributeService;
            _localizedEntityService = localizedEntityService;
            _languageService = languageService;
            _exportManager = exportManager;
            _customerRegistrationService = customerRegistrationService;
            _customerSettings = customerSettings;
            _countrySettings = countrySettings;
            _companyService = companyService;
            _eventPublisher = eventPublisher;
            _localizationSettings = localizationSettings;
            _onlinePractitionerSettings = onlinePractitionerSettings;
            _customerController = customerController;
            _storeContext = storeContext;
            _settingService = settingService;
            _storeInformationSettings = storeInformationSettings;
            _workflowMessageService = workflowMessageService;
            _notificationsHubService = notificationsHubService;
	        _consultationService = consultationService;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// NonAction stops MVC from treating this helper as a routable action.
        /// </summary>
        [NonAction]
        protected virtual void PrepareFlagsModel(OnlineNutritionistLanguageModel model)
        {
            // A null model fails at once with ArgumentNullException instead of later inside the
            // file query.
            if (model == null)
                throw new ArgumentNullException("model");

            //flags
            model.FlagFileNames = Directory.EnumerateFiles(CommonHelper.MapPath("~/Content/Images/flags/"), "*.png", SearchOption.TopDirectoryOnly)
                                   .Select(Path.GetFileName)
                                   .ToList();
        }

        /// <summary>
        /// Copies the show-by fields one by one; when showby is null nothing is written and the
        /// model keeps whatever values it already had.
        /// </summary>
        [NonAction]
        protected virtual void PrepareShowByModel(OnlineNutritionistShowByModel model, OnlineNutritionistShowBy showby)
        {
            if (showby != null)
            {
                model.Id = showby.Id;
                model.PublicName = showby.PublicName;
                model.SystemName = showby.SystemName;
                // CreatedDate gets the raw UTC value here, unlike the session type and topic
                // helpers, which convert to user time and format a string.
                model.CreatedDate = showby.CreatedOnUtc;
                model.Deleted = showby.Deleted;
                model.Enabled = showby.Enabled;
                model.DisplayOrder = showby.DisplayOrder;
            }
        }

        /// <summary>
        /// The entity's Details text goes into the model's Description; a null session leaves the
        /// model unchanged.
        /// </summary>
        [NonAction]
        protected virtual void PrepareOnlineSessionTypeModel(OnlineNutritionistSessionTypeModel model, OnlineNutritionistSessionType session)
        {
            if (session != null)
            {
                model.Id = session.Id;
                // The UTC time is shifted to the current user's time zone and then formatted with
                // the invariant culture; for a user one hour ahead of UTC, 23:30 UTC on day 5
                // becomes "06/…/… 00:30" for day 6.
                model.CreatedDate = _dateTimeHelper.ConvertToUserTime(session.CreatedOnUtc, DateTimeKind.Utc)
                                                    .ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                model.Deleted = session.Deleted;
                model.Name = session.Name;
                model.Enabled = session.Enabled;
                model.Description = session.Details;
            }
        }

        /// <summary>
        /// Maps a topic to its model with the same null rule and date formatting as the session
        /// type helper.
        /// </summary>
        [NonAction]
        protected virtual void PrepareOnlineNutritionistTopicModel(OnlineNutritionistTopicModel model, OnlineNutritionistTopic topic)
        {
            if (topic != null)
            {
                model.Id = topic.Id;
                model.CreatedDate = _dateTimeHelper.ConvertToUserTime(topic.CreatedOnUtc, DateTimeKind.Utc)
                    .ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                model.Deleted = topic.Deleted;
                model.Name = topic.Name;
                model.Details = topic.Details;
                // PictureId is nullable on the entity; GetValueOrDefault turns a missing picture
                // into 0.
                model.PictureId = topic.PictureId.GetValueOrDefault();
                model.DisplayOrder = topic.DisplayOrder;
            }
        }

        /// <summary>
        /// Get list of sellect items regarding given type.
        /// </summary>
        private List<SelectListItem> GetSelectListItemsFromEnum<T>() where T : struct, IConvertible
        {
            // The struct and IConvertible constraints still accept types such as int, so the enum
            // requirement is checked at run time and any other type throws ArgumentException.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }


            // Each enum member becomes one item whose Text is the member name and whose Value is
            // its number as a string, so a member A = 2 yields Text "A" and Value "2";
            // Convert.ToInt32 throws OverflowException for an enum whose values don't fit in an
            // int.
            return Enum.GetValues(typeof(T))
                .Cast<T>()
                .Select(v => new SelectListItem
                {
                    Text = v.ToString(),
                    Value = Convert.ToInt32(v).ToString()
                })
                .ToList();
        }

        /// <summary>
        /// For each locale entry, saves the nutritionist's About and SmallDescription under that
        /// entry's LanguageId; an empty Locales list saves nothing, and a null one throws when the
        /// loop starts.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesOnlineNutritionistDetails(OnlineNutritionist onlineNutritionist, OnlineNutritionistDetailsModel model)
        {
            foreach (var loc in model.Locales)
            {
                // Each call saves a single property for a single language, so one locale entry
                // leads to two separate saves.
                _localizedEntityService.SaveLocalizedValue(onlineNutritionist,
                                                           x => x.About,
                                                           loc.About,
                                                           loc.LanguageId);
                _localizedEntityService.SaveLocalizedValue(onlineNutritionist,
                                                           x => x.SmallDescription,
                                                           loc.SmallDescription,
                                                           loc.LanguageId);
            }
        }

        /// <summary>
        /// Saves the language entry's Name once for each locale in the model, using the entry's
        /// LanguageName and LanguageId.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesOnlineNutritionistLanguage(LanguageNomenclator language, OnlineNutritionistLanguageModel model)
        {
            foreach (var loc in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(language,
                                                           x => x.Name,
                                                           loc.LanguageName,
                                                           loc.LanguageId);
            }
        }

        #endregion

    }
}
