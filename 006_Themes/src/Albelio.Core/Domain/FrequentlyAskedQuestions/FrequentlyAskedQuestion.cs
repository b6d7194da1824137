using System;
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.FrequentlyAskedQuestions
{
    /// <summary>
    /// Represents a frequently asked question and its answer
    /// </summary>
    public partial class FrequentlyAskedQuestion : BaseEntity, ILocalizedEntity
    {
        public string Question { get; set; }

        public string Answer { get; set; }

        public bool Published { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
