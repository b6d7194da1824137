namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Date and time helper
    /// </summary>
    public partial class DateTimeHelper : IDateTimeHelper
    {
    }
}
