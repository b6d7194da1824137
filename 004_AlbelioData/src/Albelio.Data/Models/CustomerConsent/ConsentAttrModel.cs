namespace Albelio.Data.Models.CustomerConsent
{
    /// <summary>
    /// Represents a consent of the form: its text and the answer ("1" agreed)
    /// </summary>
    public partial class ConsentAttrModel
    {
        public string Message { get; set; }
        public string Bool { get; set; }
    }
}
