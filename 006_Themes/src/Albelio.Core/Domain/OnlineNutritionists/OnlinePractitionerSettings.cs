/*
 * Holds settings for the practitioner area: feature toggles, an appointment lead time in hours,
 * and limits for showing patients and for medical document input. They are exposed through
 * ISettings.
 */
using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Online practitioner settings
    /// </summary>
    public partial class OnlinePractitionerSettings : ISettings
    {
        public bool ChooseSpokenLanguagesEnabled { get; set; }

        public bool GeoLookupServiceActive { get; set; }

        public bool SpecialistsBoardEnabled { get; set; }

        public bool AllowFreeServicesToBeAdded { get; set; }

        /// <summary>
        /// All properties here are plain value types, so an unset setting reads as false or 0. With
        /// 0 hours, no lead time is applied.
        /// </summary>
        public int DoNotAllowAppointmentsForTheNextNoOfHours { get; set; }

        public int MaxIntervalForDisplayingPatient { get; set; }

        public int MedicalDocumentInputCharacterLimit { get; set; }

        public bool ShowMedicalReportInIndividualTab { get; set; }

        public bool ShowTitleAndDescriptionInPDF { get; set; }

        public bool MedicalDocumentsShowSectionNameAndDescriptionInPDF { get; set; }
    }
}
