namespace Albelio.Services.Logging
{
    /// <summary>
    /// Customer activity service
    /// </summary>
    public partial interface ICustomerActivityService
    {
    }
}
