/*
 * Describes one treatment course for editing: title, description, duration, cost, service type,
 * topic, flags, session types and locations. Per-language titles and descriptions live in Locales.
 * MedicalServiceTypeId and OnlineNutritionistTopicMappingId each sit beside a string with the same
 * label key and a SelectListItem list of choices. The constructor fills every list except
 * TreatmentCourseLocations, which stays null until code assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Localization;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    /// <summary>
    /// Implements ILocalizedModel with DoctorApplicationTreatmentCourseLocalizedModel as its
    /// per-language type, and the Locales property holds entries of that type.
    /// </summary>
    public class DoctorApplicationTreatmentCourseModel: ILocalizedModel<DoctorApplicationTreatmentCourseLocalizedModel>
    {
        public DoctorApplicationTreatmentCourseModel()
        {
            AvailableTopicMappingsForTreatmentCourse = new List<SelectListItem>();
            MedicalServiceTypes = new List<SelectListItem>();
            DurationTypes = new List<SelectListItem>();
            OnlineNutritionistSessionTypes = new List<OnlineNutritionistSessionMappingModel>();
            TreatmentCourseSessionTypes = new List<TreatmentCourseSessionMappingModel>();
            SelectedMedicalServiceSessionTypeIds=new List<int>();
            OnlineNutritionistLocations=new List<OnlineNutritionistLocationModel>();
            Locales=new List<DoctorApplicationTreatmentCourseLocalizedModel>();
        }
        /// <summary>
        /// Declared here directly, because the class has no base model to inherit an Id from.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Id")]
        public int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Title")]
        public string Title { get; set; }

        /// <summary>
        /// AllowHtml lets the description be posted with HTML markup. The localized Description
        /// carries the same attribute, so markup is accepted in every language.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Description")]
        [AllowHtml]
        public string Description { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Duration")]
        public int Duration { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Cost")]
        public decimal Cost { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.MedicalServiceType")]
        public int MedicalServiceTypeId { get; set; }

        /// <summary>
        /// Shares its resource key with MedicalServiceTypeId, so both render under the same label.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.MedicalServiceType")]
        public string MedicalServiceType { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.IsGroupService")]
        public bool IsGroupService { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.IsSpecialistsBoard")]
        public bool IsSpecialistsBoard { get; set; }

        public bool IsSpecialistsBoardActive { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.IsActive")]
        public bool Active { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.TreatmentCoure.DisplayOrder")]
        public int DisplayOrder { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Topic")]
        public int OnlineNutritionistTopicMappingId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Topic")]
        public string OnlineNutritionistTopic { get; set; }

        public IList<SelectListItem> AvailableTopicMappingsForTreatmentCourse { get; set; }

        public IList<SelectListItem> MedicalServiceTypes { get; set; }

        public IList<SelectListItem> DurationTypes { get; set; }

        public IList<DoctorApplicationTreatmentCourseLocalizedModel> Locales { get; set; }

        public bool AllowFreeServicesToBeAdded { get; set; }
        /// <summary>
        /// Nullable, so a missing interval is told apart from a value of 0.
        /// </summary>
        public int? CurrentIntervalDuration { get; set; }

        public bool ShowIntervalDurationDisclaimer { get; set; }


        /// <summary>
        /// This list and TreatmentCourseSessionTypes share one resource key and the MultiSelect
        /// hint, so both render under the same label even though they hold different element types.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.OnlineSessions")]
        [UIHint("MultiSelect")]
        public List<OnlineNutritionistSessionMappingModel> OnlineNutritionistSessionTypes { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.OnlineSessions")]
        [UIHint("MultiSelect")]

        public List<TreatmentCourseSessionMappingModel> TreatmentCourseSessionTypes { get; set; }

        /// <summary>
        /// Starts as an empty list from the constructor, so adding ids needs no null check.
        /// </summary>
        public List<int> SelectedMedicalServiceSessionTypeIds { get; set; }

        /// <summary>
        /// Not set by the constructor, so it is null until assigned. Any code that reads it must
        /// check for null first.
        /// </summary>
        public List<OnlineNutritionistLocationModel> TreatmentCourseLocations { get; set; }

        public List<OnlineNutritionistLocationModel> OnlineNutritionistLocations { get; set; }

        /// <summary>
        /// A single string rather than a list of ids. How several locations are packed into it is
        /// up to the code that writes it.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.TreatmentCourse.Locations")]
        public string SelectedOnlineNutritionistLocations { get; set; }

        public int OnlineNutritionistId { get; set; }
    }

    public partial class DoctorApplicationTreatmentCourseLocalizedModel : ILocalizedModelLocal
    {
        /// <summary>
        /// Names the language that this entry's Title and Description belong to.
        /// </summary>
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Title")]
        public string Title { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Description")]
        [AllowHtml]
        public string Description { get; set; }
    }
}
