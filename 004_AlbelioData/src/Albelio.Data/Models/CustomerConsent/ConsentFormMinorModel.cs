/*
 * Holds a minor's consent form as flat data with no logic of its own. It covers the minor's and
 * the supervisor's identity, residence and contact details, family details, three answers and the
 * form date.
 */
namespace Albelio.Data.Models.CustomerConsent
{
    /// <summary>
    /// Represents the personal data and prior consent form of a minor patient, filled by the supervisor
    /// </summary>
    public partial class ConsentFormMinorModel
    {
        /// <summary>
        /// Each date of birth is split into day, month and year integers, so a missing part reads
        /// as 0 rather than null.
        /// </summary>
        public int DateOfBirthDayMinor { get; set; }
        public int DateOfBirthMonthMinor { get; set; }
        public int DateOfBirthYearMinor { get; set; }
        public int DateOfBirthDaySupervisor { get; set; }
        public int DateOfBirthMonthSupervisor { get; set; }
        public int DateOfBirthYearSupervisor { get; set; }
        public int Age { get; set; }
        public string LastNameMinor { get; set; }
        public string FirstNameMinor { get; set; }
        public string GenderMinor { get; set; }
        public string CNP { get; set; }
        public string LastNameSupervisor { get; set; }
        public string FirstNameSupervisor { get; set; }
        public string SupervisorRelation { get; set; }
        public string GenderSupervisor { get; set; }
        public string CityResidence { get; set; }
        public string District { get; set; }
        public string Sector { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailSupervisor { get; set; }
        public string MaritalStatus { get; set; }
        public bool hasOtherChildren { get; set; }
        /// <summary>
        /// The children count and ages are free text, not numbers, and nothing ties them to
        /// hasOtherChildren.
        /// </summary>
        public string childrenCount { get; set; }
        public string childrenAges { get; set; }
        public string SecondParentLastName { get; set; }
        public string SecondParentFirstName { get; set; }
        public string ResearchAnswer { get; set; }
        public string DomainAnswer { get; set; }
        public string ChoiceAnswer { get; set; }
        /// <summary>
        /// The form date is a string, so its format is whatever the code filling it writes.
        /// </summary>
        public string FormDate { get; set; }
    }
}
