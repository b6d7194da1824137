/*
 * Changes a customer's password in a series of checks, each failing check adding one localized
 * error and returning at once. When every check passes, the customer found by email gets a new
 * format, salt and password and is saved through the customer service. Passwords are kept as given
 * or, in the hashed format, as a salted SHA-256 digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Localization;

namespace Albelio.Services.Customers
{
    /// <summary>
    /// Customer registration service: passwords kept in clear or hashed with a salt (SHA-256)
    /// </summary>
    public partial class CustomerRegistrationService : ICustomerRegistrationService
    {
        private readonly ICustomerService _customerService;
        private readonly ILocalizationService _localizationService;

        public CustomerRegistrationService(ICustomerService customerService, ILocalizationService localizationService)
        {
            this._customerService = customerService;
            this._localizationService = localizationService;
        }

        public virtual ChangePasswordResult ChangePassword(ChangePasswordRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var result = new ChangePasswordResult();
            if (string.IsNullOrWhiteSpace(request.Email))
            {
                result.AddError(_localizationService.GetResource("Account.ChangePassword.Errors.EmailIsNotProvided"));
                return result;
            }
            if (string.IsNullOrWhiteSpace(request.NewPassword))
            {
                result.AddError(_localizationService.GetResource("Account.ChangePassword.Errors.PasswordIsNotProvided"));
                return result;
            }

            var customer = _customerService.GetCustomerByEmail(request.Email);
            if (customer == null)
            {
                result.AddError(_localizationService.GetResource("Account.ChangePassword.Errors.EmailNotFound"));
                return result;
            }
            // The old password is hashed with the customer's current format and salt, before they
            // are replaced below, so it is compared the same way the stored password was made.
            if (request.ValidateRequest && HashPassword(request.OldPassword, customer) != customer.Password)
            {
                result.AddError(_localizationService.GetResource("Account.ChangePassword.Errors.OldPasswordDoesntMatch"));
                return result;
            }

            // Format and salt must be set before hashing, because HashPassword reads both from the
            // customer. A hashed format gets a fresh salt, the Base64 form of a new GUID's 16
            // bytes (24 characters); other formats get none.
            customer.PasswordFormatId = (int)request.NewPasswordFormat;
            customer.PasswordSalt = request.NewPasswordFormat == PasswordFormat.Hashed ? Convert.ToBase64String(Guid.NewGuid().ToByteArray()) : null;
            customer.Password = HashPassword(request.NewPassword, customer);
            _customerService.UpdateCustomer(customer);
            return result;
        }

        protected virtual string HashPassword(string password, Customer customer)
        {
            // Any format other than hashed returns the password unchanged. Otherwise the salt is
            // appended, the UTF-8 bytes are hashed, and the 32-byte digest becomes 64 uppercase
            // hex digits once the dashes are removed.
            if (customer.PasswordFormatId != (int)PasswordFormat.Hashed)
                return password;
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(password + customer.PasswordSalt))).Replace("-", "");
        }
    }
}
