using Albelio.Core.Domain.Customers;

namespace Albelio.Services.Customers
{
    /// <summary>
    /// A request to change a customer's password (validateRequest: the old password must be given and right)
    /// </summary>
    public class ChangePasswordRequest
    {
        public ChangePasswordRequest(string email, bool validateRequest, PasswordFormat newPasswordFormat, string newPassword, string oldPassword = "")
        {
            Email = email;
            ValidateRequest = validateRequest;
            NewPasswordFormat = newPasswordFormat;
            NewPassword = newPassword;
            OldPassword = oldPassword;
        }

        public string Email { get; set; }

        public bool ValidateRequest { get; set; }

        public PasswordFormat NewPasswordFormat { get; set; }

        public string NewPassword { get; set; }

        public string OldPassword { get; set; }
    }
}
