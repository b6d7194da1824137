/*
 * Defines the body that AlulaApiClient serializes to JSON when it asks for a scan session. It
 * holds a callback URL, client details and a profile describing the person to be scanned.
 */
namespace Albelio.Services.Alula
{
    public class RequestScanSessionModel
    {
        public string CallbackURL { get; set; }
        public string Platform { get; set; }
        public string BrowserUserAgent { get; set; }
        /// <summary>
        /// Sent as a nested JSON object; if left null it is written as null.
        /// </summary>
        public ScanSessionProfile Profile { get; set; }
    }

    public class ScanSessionProfile
    {
        public string EmailAddress { get; set; }
        public string PersonName { get; set; }

        // unique identifier for the profile for our customer
        public string Identifier { get; set; }
        /// <summary>
        /// Age, height and weight are nullable and are written as JSON null when unknown.
        /// </summary>
        public int? AgeInYears { get; set; }
        public int? HeightInCm { get; set; }
        public decimal? WeightInKg { get; set; }
        public bool Smoking { get; set; }
        public bool BloodPressureMedication { get; set; }
        /// <summary>
        /// This field is not nullable, so an unset value serializes as Male (0).
        /// </summary>
        public ScanSessionProfileGender Gender { get; set; }
        /// <summary>
        /// Unset, this serializes as No (0).
        /// </summary>
        public ScanSessionProfileDiabetes Diabetes { get; set; }
    }

    /// <summary>
    /// Without a string enum converter, Newtonsoft writes these as numbers: Male is 0 and Female is
    /// 1.
    /// </summary>
    public enum ScanSessionProfileGender
    {
        [System.ComponentModel.Description("Alula.ScanRequest.Gender.Male")]
        Male,
        [System.ComponentModel.Description("Alula.ScanRequest.Gender.Female")]
        Female
    }

    /// <summary>
    /// Serialized as numbers by default: No is 0, Type1 is 1 and Type2 is 2.
    /// </summary>
    public enum ScanSessionProfileDiabetes
    {
        [System.ComponentModel.Description("Alula.ScanRequest.Diabetes.No")]
        No,
        [System.ComponentModel.Description("Alula.ScanRequest.Diabetes.Type1")]
        Type1,
        [System.ComponentModel.Description("Alula.ScanRequest.Diabetes.Type2")]
        Type2
    }
}
