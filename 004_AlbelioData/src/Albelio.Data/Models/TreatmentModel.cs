namespace Albelio.Data.Models
{
    /// <summary>
    /// Represents a medicine of a treatment scheme: its doses in the morning, at lunch and in the evening, and observations
    /// </summary>
    public partial class TreatmentModel
    {
        public string Pill { get; set; }
        public string Morning { get; set; }
        public string Lunch { get; set; }
        public string Evening { get; set; }
        public string Body { get; set; }
    }
}
