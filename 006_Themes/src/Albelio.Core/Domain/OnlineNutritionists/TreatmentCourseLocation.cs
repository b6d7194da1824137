namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a location of a treatment course
    /// </summary>
    public partial class TreatmentCourseLocation : BaseEntity
    {
        public int TreatmentCourseId { get; set; }

        public virtual OnlineNutritionistTreatmentCourse TreatmentCourse { get; set; }

        public int LocationId { get; set; }

        public virtual Location Location { get; set; }
    }
}
