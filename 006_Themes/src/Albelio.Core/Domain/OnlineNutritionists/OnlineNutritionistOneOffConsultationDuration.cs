using System;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a former one-off consultation duration of a specialist
    /// </summary>
    public partial class OnlineNutritionistOneOffConsultationDuration : BaseEntity
    {
        public int OnlineNutritionistId { get; set; }

        public int OldOneOffConsultationDuration { get; set; }

        public DateTime ValidUntil { get; set; }

        public DateTime ChangedOnUtc { get; set; }

        public int ChangedBy { get; set; }
    }
}
