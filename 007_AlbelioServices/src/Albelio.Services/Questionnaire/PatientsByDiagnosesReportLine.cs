namespace Albelio.Services.Questionnaire
{
    /// <summary>
    /// Represents a line of the patients by diagnoses report
    /// </summary>
    public partial class PatientsByDiagnosesReportLine
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string PIN { get; set; }

        public string Diagnosis { get; set; }
    }
}
