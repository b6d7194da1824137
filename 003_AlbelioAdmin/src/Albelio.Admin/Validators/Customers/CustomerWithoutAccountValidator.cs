/*
 * Validates an admin-entered customer who has no account, including the legal supervisor's contact
 * details. Plain field rules come first. Model-level custom rules then reject future birth dates.
 * When the effective country code is RO (taken from CountryId, or from the primary store country
 * when CountryId is missing or 0), further rules check the PIN against the birth date and format
 * through a shared helper and test it for uniqueness.
 */
using FluentValidation;
using Albelio.Admin.Models.Customers;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Services.Directory;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Helpers;
using System;

namespace Albelio.Admin.Validators.Customers
{
    public class CustomerWithoutAccountValidator : BaseAlbelioValidator<CustomerWithoutAccountModel>
    {
        public CustomerWithoutAccountValidator(ILocalizationService localizationService,
            ICountryService countryService,
            CountrySettings countrySettings,
            Albelio.Web.Helpers.CommonHelper commonHelper)
        {
            // Required and length checks are separate rules, so both run: a 150-character name
            // passes NotEmpty and fails only the 100 limit.
            RuleFor(x => x.FirstName).NotEmpty().WithMessage(localizationService.GetResource("Account.Fields.FirstName.Required"));
            RuleFor(x => x.FirstName).Length(1, 100).WithMessage(localizationService.GetResource("Admin.Customers.Fields.Limit"));

            RuleFor(x => x.LastName).NotEmpty().WithMessage(localizationService.GetResource("Account.Fields.LastName.Required"));
            RuleFor(x => x.LastName).Length(1, 100).WithMessage(localizationService.GetResource("Admin.Customers.Fields.Limit"));

            // NotEmpty on the nullable date fails for null and for the default DateTime.
            RuleFor(x => x.DateOfBirth).NotEmpty().WithMessage(localizationService.GetResource("Account.Fields.DateOfBirth.Required"));

            // Zero fails here, but a null CountryId passes NotEqual(0), and the rules below treat
            // a null CountryId like 0 by using the primary store country.
            RuleFor(x => x.CountryId).NotEqual(0).WithMessage(localizationService.GetResource("Account.Fields.Country.Required"));

            RuleFor(x => x.PersonalIdentificationNumber).NotEmpty().WithMessage(localizationService.GetResource("Account.Fields.PIN.Required"));
            RuleFor(x => x.PersonalIdentificationNumber).Length(1, 50).WithMessage(localizationService.GetResource("Admin.Customers.Fields.Limit"));

            // Only the date part is compared with today, so a birth date of today passes and
            // tomorrow's fails; the failure is keyed on BirthDay, not DateOfBirth.
            RuleFor(x => x)
                .Custom((x, context) => {
                    if (x.DateOfBirth.HasValue)
                    {

                        if (x.DateOfBirth.Value.Date > DateTime.Today)
                        {
                            context.AddFailure("BirthDay", localizationService.GetResource("customer.info.date.picker.over.maxdate.error"));
                        }
                    }

                });


            // Looked up once per validator instance and reused by both When conditions and by the
            // uniqueness fallback.
            var defaultCountry = countryService.GetCountryById(countrySettings.PrimaryStoreCountryId);

            // Runs only with a non-blank PIN, a birth date and an effective country code of RO.
            // The chosen country is looked up on every validation, and ToUpper lets the code match
            // in any case.
            When(x => !string.IsNullOrWhiteSpace(x.PersonalIdentificationNumber) && x.DateOfBirth.HasValue && ((x.CountryId.HasValue && x.CountryId.Value != 0 &&
            countryService.GetCountryById(x.CountryId.Value).TwoLetterIsoCode.ToUpper() == "RO") || ((!x.CountryId.HasValue || x.CountryId.Value == 0) && defaultCountry.TwoLetterIsoCode.ToUpper() == "RO")), () =>
            {
                RuleFor(x => x)
                .Custom((x, context) => {
                    // Of the helper's results, this rule reports only a birth-date mismatch, filed
                    // under DateOfBirth.
                    var res = Albelio.Core.CommonHelper.PINValidationError(x.PersonalIdentificationNumber, "RO", x.DateOfBirth);
                    if (res == SystemCustomerAttributeNames.DateOfBirth)
                    {
                        context.AddFailure("DateOfBirth", localizationService.GetResource("account.fields.birthday.notequal.pin"));
                    }
                });
            });

            // Uses the same country test as above but needs no birth date, so format and
            // uniqueness are checked even when DateOfBirth is null.
            When(x => !string.IsNullOrWhiteSpace(x.PersonalIdentificationNumber) &&
                ((x.CountryId.HasValue && x.CountryId.Value != 0 && countryService.GetCountryById(x.CountryId.Value).TwoLetterIsoCode.ToUpper() == "RO")
                || ((!x.CountryId.HasValue || x.CountryId.Value == 0) && defaultCountry.TwoLetterIsoCode.ToUpper() == "RO")), () =>
                {
                    RuleFor(x => x)
                .Custom((x, context) => {
                    // The helper is called again here, so when a date is given, a birth-date
                    // mismatch yields failures on both DateOfBirth and
                    // PersonalIdentificationNumber.
                    var res = Albelio.Core.CommonHelper.PINValidationError(x.PersonalIdentificationNumber, "RO", x.DateOfBirth);
                    if (res == SystemCustomerAttributeNames.PersonalIdentificationNumber)
                    {
                        context.AddFailure("PersonalIdentificationNumber", localizationService.GetResource("Account.Fields.PIN.InvalidType"));
                    }
                    else if (res == SystemCustomerAttributeNames.DateOfBirth)
                    {
                        context.AddFailure("PersonalIdentificationNumber", localizationService.GetResource("account.fields.pin.notequal.gender.birth"));
                    }

                    // Uniqueness is checked even after a format failure. A null CountryId falls
                    // back to the primary store country's Id, and the model's own Id is passed
                    // along with the PIN.
                    var countryId = x.CountryId.HasValue ? x.CountryId : defaultCountry.Id;
                    var isUnique = commonHelper.VerifyUniquePIN(x.PersonalIdentificationNumber, countryId, x.Id);
                    if (!isUnique)
                    {
                        context.AddFailure("PersonalIdentificationNumber", localizationService.GetResource("Customer.Register.Cnp.NotUnique"));
                    }
                });
                });

            // Supervisor fields are required whatever the customer's country or PIN.
            RuleFor(x => x.LegalSupervisor.SupFirstName).NotEmpty().WithMessage(localizationService.GetResource("Account.Fields.LegalSupervisor.SupFirstName.Required"));
            RuleFor(x => x.LegalSupervisor.SupLastName).NotEmpty().WithMessage(localizationService.GetResource("Account.Fields.LegalSupervisor.SupLastName.Required"));
            RuleFor(x => x.LegalSupervisor.SupPhone).NotEmpty().WithMessage(localizationService.GetResource("Account.Fields.LegalSupervisor.SupPhone.Required"));
            RuleFor(x => x.LegalSupervisor.SupEmail).NotEmpty().WithMessage(localizationService.GetResource("Account.Fields.LegalSupervisor.SupEmail.Required"));
            RuleFor(x => x.LegalSupervisor.SupFirstName).Length(1, 100).WithMessage(localizationService.GetResource("Account.fields.limit.warning100"));
            RuleFor(x => x.LegalSupervisor.SupLastName).Length(1, 100).WithMessage(localizationService.GetResource("Account.fields.limit.warning100"));
            RuleFor(x => x.LegalSupervisor.SupPhone).Length(1, 15).WithMessage(localizationService.GetResource("Admin.Customers.Fields.Limit"));
            // Accepts an optional plus, at least seven digits in a row and an optional extension.
            // For example, "0712345 ext 12" passes and is within the 15-character limit, while
            // "0712 345 678" fails.
            RuleFor(x => x.LegalSupervisor.SupPhone).Matches(@"^\+?([0-9]{7,})(?:\s*(?:#|x\.?|ext\.?|extension)\s*(\d+))?$").WithMessage(localizationService.GetResource("Account.Fields.Phone.NotValid"));
            RuleFor(x => x.LegalSupervisor.SupEmail).Length(1, 254).WithMessage(localizationService.GetResource("Admin.Customers.Fields.Limit"));
            // Length allows up to 254 characters, and EmailAddress checks the format as a separate
            // rule.
            RuleFor(x => x.LegalSupervisor.SupEmail).EmailAddress().WithMessage(localizationService.GetResource("Common.WrongEmail"));

        }
    }
}
