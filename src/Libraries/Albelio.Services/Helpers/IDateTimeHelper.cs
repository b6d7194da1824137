namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Date and time helper
    /// </summary>
    public partial interface IDateTimeHelper
    {
    }
}
