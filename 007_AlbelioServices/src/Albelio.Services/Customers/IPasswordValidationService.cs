/*
 * Contract that checks a password and reports the outcome as PasswordValidationResponse.
 */
using Albelio.Core.Domain.Customers;

namespace Albelio.Services.Customers
{
    public partial interface IPasswordValidationService
    {
        PasswordValidationResponse ValidatePassword(string password);
    }
}
