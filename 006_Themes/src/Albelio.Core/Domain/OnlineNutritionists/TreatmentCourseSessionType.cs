namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a session type of a treatment course
    /// </summary>
    public partial class TreatmentCourseSessionType : BaseEntity
    {
        public int TreatmentCourseId { get; set; }

        public virtual OnlineNutritionistTreatmentCourse TreatmentCourse { get; set; }

        public int SessionTypeId { get; set; }

        public virtual OnlineNutritionistSessionType SessionType { get; set; }
    }
}
