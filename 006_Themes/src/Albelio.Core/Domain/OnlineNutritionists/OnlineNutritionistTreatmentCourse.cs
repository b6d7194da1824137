/*
 * Describes a medical service that a specialist offers under one topic mapping: text, cost,
 * duration, type and flags. Its allowed session types and locations are reached through two join
 * collections, each created empty on first read.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a medical service (treatment course) of a specialist
    /// </summary>
    public partial class OnlineNutritionistTreatmentCourse : BaseEntity, ILocalizedEntity
    {
        /// <summary>
        /// OnlineNutritionistTopicMappingId is non-nullable, so every course hangs off exactly one
        /// specialist-topic mapping.
        /// </summary>
        public int OnlineNutritionistTopicMappingId { get; set; }

        public virtual OnlineNutritionistTopicMapping OnlineNutritionistTopicMapping { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public decimal Cost { get; set; }

        public int Duration { get; set; }

        /// <summary>
        /// The service type is stored as a nullable int, not as MedicalServiceTypeEnum. Values
        /// outside Consultation = 1 and Treatment = 2 are not rejected here.
        /// </summary>
        public int? MedicalServiceTypeId { get; set; }

        public bool IsGroupService { get; set; }

        public bool IsSpecialistsBoard { get; set; }

        public bool Active { get; set; }

        public int DisplayOrder { get; set; }

        public int? ExternalId { get; set; }

        /// <summary>
        /// DefaultLocationId and DefaultSessionTypeId are bare ids with no navigation. Nothing in
        /// this class checks that they appear among TreatmentCourseLocations or
        /// TreatmentCourseSessionTypes.
        /// </summary>
        public int? DefaultLocationId { get; set; }

        public int? DefaultSessionTypeId { get; set; }

        /// <summary>
        /// Both join collections follow the lazy pattern: a null backing field becomes a new empty
        /// List on read, so the getter never returns null.
        /// </summary>
        private ICollection<TreatmentCourseSessionType> _treatmentCourseSessionTypes;
        public virtual ICollection<TreatmentCourseSessionType> TreatmentCourseSessionTypes
        {
            get { return _treatmentCourseSessionTypes ?? (_treatmentCourseSessionTypes = new List<TreatmentCourseSessionType>()); }
            set { _treatmentCourseSessionTypes = value; }
        }

        private ICollection<TreatmentCourseLocation> _treatmentCourseLocations;
        public virtual ICollection<TreatmentCourseLocation> TreatmentCourseLocations
        {
            get { return _treatmentCourseLocations ?? (_treatmentCourseLocations = new List<TreatmentCourseLocation>()); }
            set { _treatmentCourseLocations = value; }
        }
    }
}
