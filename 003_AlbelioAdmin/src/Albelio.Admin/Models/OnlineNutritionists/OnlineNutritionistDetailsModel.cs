/*
 * Holds what the admin edit screen for one nutritionist shows and posts back. This covers account
 * and identity, the address with county and country ids and names, coordinates, profile text,
 * session types, topics, treatment courses, locations, spoken languages, two-factor and lockout
 * state, and consultation-interval settings. Localized About and SmallDescription text is kept per
 * language in Locales. The constructor creates every list as well as the MedicalAssistant and
 * NewTreatmentCourseModel objects. OnlineNutritionistSessionTypes is the only list left null.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.OnlineNutritionist;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Web.Framework.Localization;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    /// <summary>
    /// FluentValidation's Validator attribute names OnlineNutritionistDetailsValidator as the rule
    /// set for this model, so its input rules live in that class rather than in data annotations
    /// here.
    /// </summary>
    [Validator(typeof(OnlineNutritionistDetailsValidator))]
    public class OnlineNutritionistDetailsModel : BaseAlbelioEntityModel, ILocalizedModel<OnlineNutritionistDetailsLocalizedModel>
    {
        public OnlineNutritionistDetailsModel()
		{
            AvailableCountries = new List<SelectListItem>();
            AvailableCounties=new List<SelectListItem>();
            AvailableTitles = new List<SelectListItem>();
            AvailableOneOffConsultationDurations=new List<SelectListItem>();
            SelectedTopics = new List<OnlineNutritionistTopicMapping>();
            AvailableTopicMappingsForTreatmentCourse = new List<SelectListItem>();
            AvailableProfessionalTitles = new List<SelectListItem>();
            MedicalAssistant = new MedicalAssistantModel();
            TreatmentCourse = new List<DoctorApplicationTreatmentCourseModel>();
            NewTreatmentCourseModel=new DoctorApplicationTreatmentCourseModel();
            MedicalServiceTypes = new List<SelectListItem>();
            SelectedOnlineNutritionistSessionTypeIds=new List<int>();
            CompaniesList = new List<SelectListItem>();
            Locales = new List<OnlineNutritionistDetailsLocalizedModel>();
            AvailableLocations=new List<SelectListItem>();
            SelectedLocationsIds = new List<int>();
            AvailableLanguages = new List<SelectListItem>();
            SelectedLanguagesIds = new List<int>();
        }

        /// <summary>
        /// Overrides the base Id only so the display-name attribute can be placed on it.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.CustomerId")]
        public int CustomerId { get; set; }

        [AlbelioResourceDisplayName("Admin.ProfessionalTitle.Title")]
        public int? ProfessionalTitleId { get; set; }
        public List<SelectListItem> AvailableProfessionalTitles { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Experience")]
        public int Experience { get; set; }

        [UIHint("Picture")]
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.PictureId")]
        public int PictureId { get; set; }

        [UIHint("Picture")]
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.SignaturePictureId")]
        public int SignaturePictureId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.CustomerEmail")]
        public string CustomerEmail { get; set; }

        public bool HasExternalAvailabilities { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.AvailabilitiesExternalId")]
        public int? AvailabilitiesExternalId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Company")]
        public int CompanyId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.FriendlySystemName")]
        public string FriendlySystemName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.FirstName")]
        public string FirstName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.LastName")]
        public string LastName { get; set; }
		
		[AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Phone")]
        public string Phone { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Address")]
        public string Address { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.ZipCode")]
        public string ZipCode { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.City")]
        public string City { get; set; }

        /// <summary>
        /// CountyID and County share one label key, as do CountryID and Country. Each pair holds an
        /// int and a string as separate properties, so setting one does not update the other.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.County")]
        public int CountyID { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.County")]
        public string County { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Country")]
        public int CountryID { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Country")]
        public string Country { get; set; }

        /// <summary>
        /// Nullable, so a missing coordinate stays null rather than becoming 0.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Latitude")]
        [UIHint("DecimalNullable")]
        public decimal? Latitude { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Longitude")]
        [UIHint("DecimalNullable")]
        public decimal? Longitude { get; set; }

        /// <summary>
        /// AllowHtml lets characters such as &lt; and &gt; be submitted here without request
        /// validation rejecting the whole post.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Password")]
        [AllowHtml]
        public string Password { get; set; }

		/// <summary>
		/// About accepts HTML through AllowHtml, and so does the localized About. SmallDescription
		/// lacks the attribute both here and in Locales, so markup posted in it fails request
		/// validation.
		/// </summary>
		[AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.About")]
        [AllowHtml]        
        public string About { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.SmallDescription")]
        public string SmallDescription { get; set; }

        /// <summary>
        /// Not created by the constructor, so it is null until filled.
        /// SelectedOnlineNutritionistSessionTypeIds, by contrast, starts as an empty list.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.OnlineSessions")]
        [UIHint("MultiSelect")]
        public List<OnlineNutritionistSessionMappingModel> OnlineNutritionistSessionTypes { get; set; }

        public List<int> SelectedOnlineNutritionistSessionTypeIds { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.Active")]
        public bool Active { get; set; }
        public bool AllowDoctorsToEnable2FA { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.Customers.Enabled2FA")]
        public bool Enabled2FA { get; set; }

        /// <summary>
        /// Held as a string, so the date arrives already formatted and binds back as text rather
        /// than as a date.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.CreatedDate")]
        public string CreatedDate { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.OneOffConsultationDuration")]
        public int OneOffConsultationDuration { get; set; }
        public bool OneOffConsultationDuration_AllowOverride { get; set; }
		
		public List<SelectListItem> AvailableOneOffConsultationDurations { get; set; }

        /// <summary>
        /// Nullable, as are the two dates below it, so each stays null when no such date exists.
        /// </summary>
        public DateTime? LastConsultationDate { get; set; }

        public DateTime? LastSetAvailabilityDate { get; set; }

        public DateTime? FirstAvailableDateForChangingIntervalDuration { get; set; }

        /// <summary>
        /// The DateNullable hint only picks the editor template. The property itself is a
        /// non-nullable DateTime, so when unset it holds DateTime.MinValue.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OneOffConsultationDuration.Change.SelectedDate")]
        [UIHint("DateNullable")]
        public DateTime SelectedDateForChangingIntervalDuration { get; set; }

        public string ChangeIntervalDurationDisclaimer { get; set; }

        public bool HasFutureAppointments { get; set; }
        public string VideoLink { get; set; }

        /// <summary>
        /// Created in the constructor, so a new model never starts with a null MedicalAssistant.
        /// </summary>
        public MedicalAssistantModel MedicalAssistant { get; set; }

        /// <summary>
        /// Also created in the constructor, and its own constructor fills its lists in turn, so a
        /// view can render an empty add-course form straight away.
        /// </summary>
        public DoctorApplicationTreatmentCourseModel NewTreatmentCourseModel { get; set; }

        public List<SelectListItem> AvailableCountries { get; set; }

        public List<SelectListItem> AvailableCounties { get; set; }

        public List<SelectListItem> AvailableTitles { get; set; }

        public IList<SelectListItem> MedicalServiceTypes { get; set; }

        public IList<SelectListItem> AvailableTopicMappingsForTreatmentCourse { get; set; }

        /// <summary>
        /// Declared as an ICollection but backed by a List. Each element is a full
        /// DoctorApplicationTreatmentCourseModel with its own lists and Locales.
        /// </summary>
        public ICollection<DoctorApplicationTreatmentCourseModel> TreatmentCourse { get; set; }

        /// <summary>
        /// Holds OnlineNutritionistTopicMapping domain objects directly rather than view-model
        /// rows, so the view works with the domain type here.
        /// </summary>
        public IList<OnlineNutritionistTopicMapping> SelectedTopics { get; set; }

        public List<SelectListItem> CompaniesList { get; set; }

        public IList<OnlineNutritionistDetailsLocalizedModel> Locales { get; set; }

        /// <summary>
        /// Starts as an empty list. IsAnyLocationInDb is a separate flag and is not derived from
        /// this list or from AvailableLocations.
        /// </summary>
        [UIHint("MultiSelect")]
        [AlbelioResourceDisplayName("common.location")]
        public List<int> SelectedLocationsIds { get; set; }

        public IList<SelectListItem> AvailableLocations { get; set; }

        public bool IsAnyLocationInDb { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.VisibleOnlyForImpersonatedUsers")]
        public bool VisibleOnlyForImpersonatedUsers { get; set; }

        /// <summary>
        /// Starts as an empty list. The choices offered are held apart in AvailableLanguages.
        /// </summary>
        [UIHint("MultiSelect")]
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.SpokenLanguages")]
        public List<int> SelectedLanguagesIds { get; set; }

        public IList<SelectListItem> AvailableLanguages { get; set; }
        public bool AllowDoctorsToChooseSpokenLanguages { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.Customers.Fields.LockedOutAccount")]
        public bool IsLockedOutAccount { get; set; }
        /// <summary>
        /// A short, so the count can reach at most 32767.
        /// </summary>
        public short FailedLoginCount { get; set; }

        public bool GeoLookupServiceActive { get; set; }
    }

    public partial class OnlineNutritionistDetailsLocalizedModel : ILocalizedModelLocal
    {
        /// <summary>
        /// Names the language that this entry's About and SmallDescription belong to. Only About
        /// accepts HTML.
        /// </summary>
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.About")]
        [AllowHtml]
        public string About { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.SmallDescription")]
        public string SmallDescription { get; set; }
    }
}
