/*
 * Checks a password against the configured customer rules and returns localized error messages
 * plus a strength from 0 to 10. Each enabled rule group earns one point toward a possible score:
 * length, digit, uppercase and special character. Each failed check takes one point away, and what
 * remains is scaled to ten. An empty password fails at once with strength 0. A password checked
 * with no rules enabled keeps the starting strength of 10.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Localization;

namespace Albelio.Services.Customers
{
    public class PasswordValidationService : IPasswordValidationService
    {
        private readonly ILocalizationService _localizationService;
        private readonly CustomerSettings _customerSettings;

        public PasswordValidationService(ILocalizationService localizationService, CustomerSettings customerSettings)
        {
            _localizationService = localizationService;
            _customerSettings = customerSettings;
        }

        public PasswordValidationResponse ValidatePassword(string password)
        {
            // Starts at 10 so that the result stays at full strength when no rule is enabled and
            // the scaling step below is skipped.
            var result = new PasswordValidationResponse { PasswordStrength = 10 };

            if (string.IsNullOrEmpty(password))
            {
                result.PasswordStrength = 0;
                result.ValidationErrors.Add(_localizationService.GetResource("Account.Fields.Password.Required"));
                return result;
            }

            var minLength = _customerSettings.PasswordMinLength;
            var maxLength = _customerSettings.PasswordMaxLength;
            var numRequired = _customerSettings.PasswordNumberRequired;
            var uppercaseRequired = _customerSettings.PasswordUppercaseRequired;
            var specialCharRequired = _customerSettings.PasswordSpecialCharRequired;

            // Any character that is not an ASCII letter, digit or space counts as special, and the
            // two-second timeout bounds how long a match may run.
            var specialCharsRegex = new Regex("[^a-zA-Z0-9 ]", RegexOptions.None, System.TimeSpan.FromSeconds(2));

            var score = 0;
            // The minimum and maximum length settings together earn a single point, but each of
            // their checks below can take a point away on its own.
            score += (minLength > 0 || maxLength > 0) ? 1 : 0;
            score += numRequired ? 1 : 0;
            score += uppercaseRequired ? 1 : 0;
            score += specialCharRequired ? 1 : 0;
            var strength = (float)score;

            // char.IsDigit and char.IsUpper follow Unicode categories, so non-ASCII digits and
            // uppercase letters also satisfy these rules.
            if (numRequired && !password.Any(char.IsDigit))
            {
                strength--;
                result.ValidationErrors.Add(_localizationService.GetResource("Register.Password.NumberRequired"));
            }

            if (uppercaseRequired && !password.Any(char.IsUpper))
            {
                strength--;
                result.ValidationErrors.Add(_localizationService.GetResource("Register.Password.UppercaseRequired"));
            }

            if (specialCharRequired && !specialCharsRegex.IsMatch(password))
            {
                strength--;
                result.ValidationErrors.Add(_localizationService.GetResource("Register.Password.SpecialCharRequired"));
            }

            if (minLength > 0 && password.Length < minLength)
            {
                strength--;
                result.ValidationErrors.Add(string.Format(_localizationService.GetResource("Register.Password.MinLength"), minLength));
            }

            if (maxLength > 0 && password.Length > maxLength)
            {
                strength--;
                result.ValidationErrors.Add(string.Format(_localizationService.GetResource("Register.Password.MaxLength"), maxLength));
            }

            // Worked example: with four rules enabled and one failure, 3 / 4 * 10 = 7.5, which
            // rounds away from zero to 8. With three rules and one failure, 2 / 3 * 10 = 6.67,
            // which rounds to 7.
            if (score > 0)
                result.PasswordStrength = (int)System.Math.Round(strength / score * 10, 0, System.MidpointRounding.AwayFromZero);

            return result;
        }
    }
}
