/*
 * Holds a patient's own consent form as flat data. It covers identity, residence, contact, family
 * and emergency contact details, three answers and the form date.
 */
namespace Albelio.Data.Models.CustomerConsent
{
    /// <summary>
    /// Represents the personal data and prior consent form of a patient
    /// </summary>
    public partial class ConsentFormModel
    {
        /// <summary>
        /// The date of birth is split into three integers that read as 0 when unset.
        /// </summary>
        public int DateOfBirthDay { get; set; }
        public int DateOfBirthMonth { get; set; }
        public int DateOfBirthYear { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Gender { get; set; }
        public string CNP { get; set; }
        public string CityResidence { get; set; }
        public string District { get; set; }
        public string Sector { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string MaritalStatus { get; set; }
        /// <summary>
        /// hasChildren is a flag while the count and ages are free text; nothing ties them
        /// together.
        /// </summary>
        public bool hasChildren { get; set; }
        public string childrenCount { get; set; }
        public string childrenAges { get; set; }
        public string ContactPersonFullName { get; set; }
        public string ContactPersonRelation { get; set; }
        public string ContactPersonPhone { get; set; }
        public bool ContactPersonAllowed { get; set; }
        public string ResearchAnswer { get; set; }
        public string DomainAnswer { get; set; }
        public string ChoiceAnswer { get; set; }
        public string FormDate { get; set; }
    }
}
