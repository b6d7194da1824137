namespace Albelio.Services.Customers
{
    /// <summary>
    /// Customer registration service interface
    /// </summary>
    public partial interface ICustomerRegistrationService
    {
        ChangePasswordResult ChangePassword(ChangePasswordRequest request);
    }
}
