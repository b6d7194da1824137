/*
 * Seeds the reference rows the specialists' pages read. Each block resolves a repository or the
 * setting service from the engine's container and inserts fixed rows. Nothing is checked for
 * duplicates, so the method relies on its tables being empty. InstallData calls it after it has
 * created the store, the English language and the system customer roles. Several rows and settings
 * name id 1 (the admin language, the primary country, the resources' language), which only holds
 * while these inserts are the first in their tables.
 */
using System;
using Albelio.Core.Data;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Doctors;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Logging;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;

namespace Albelio.Web.Infrastructure.Installation
{
    public partial class InstallationService
    {
        /// <summary>
        /// What the specialists' pages need on a fresh installation: the admin language setting, countries, the spoken
        /// language of the store's language, the session (consultation) types, the inbox categories, the e-mail
        /// account with the review e-mails' templates, the activity log types and the English messages of the
        /// specialists' forms' validators
        /// </summary>
        protected virtual void InstallSpecialistsData()
        {
            // A local helper shortens the lookups. Each call asks the engine's container at that
            // moment, unlike the constructor-injected fields the main part of the class uses.
            T Resolve<T>() where T : class => EngineContext.Current.Resolve<T>();
            var settingService = Resolve<ISettingService>();
            // Id 1 is the English language InstallData inserts just before this method runs, given
            // an empty language table.
            settingService.SetSetting("localizationsettings.defaultadminlanguageid", 1);

            var countries = Resolve<IRepository<Country>>();
            // The four countries are inserted in array order, all with DisplayOrder 1.
            foreach (var (name, code) in new[] { ("Romania", "RO"), ("Germany", "DE"), ("United Kingdom", "GB"), ("United States", "US") })
                countries.Insert(new Country { Name = name, TwoLetterIsoCode = code, Published = true, DisplayOrder = 1 });
            // Id 1 is the first country inserted above (Romania) when the country table starts
            // empty, so reordering the array changes the primary country.
            settingService.SetSetting("countrysettings.primarystorecountryid", 1);

            // A single English row in the spoken-languages list, matching the store's English
            // language.
            Resolve<IRepository<LanguageNomenclator>>().Insert(new LanguageNomenclator { Name = "English", Code = "en", DisplayOrder = 1 });

            var sessionTypes = Resolve<IRepository<OnlineNutritionistSessionType>>();
            // Enum.GetValues returns the members sorted by value, so on a fresh installation the
            // session types' ids follow the enum's order. Each row's name is the member's name,
            // and CreatedOnUtc is the install time.
            foreach (ConsultationType type in Enum.GetValues(typeof(ConsultationType)))
                sessionTypes.Insert(new OnlineNutritionistSessionType { Name = type.ToString(), Enabled = true, CreatedOnUtc = DateTime.UtcNow });

            var categories = Resolve<IRepository<MessageInboxCategory>>();
            // Name and SystemName are both the member's name, and DisplayOrder is its numeric
            // value. Renaming or renumbering the enum changes what a fresh installation stores,
            // but not rows already installed.
            foreach (MessageInboxCategoryTypes category in Enum.GetValues(typeof(MessageInboxCategoryTypes)))
                categories.Insert(new MessageInboxCategory { Name = category.ToString(), SystemName = category.ToString(), ShowToMessages = true, ShowToNotifications = true, DisplayOrder = (int)category });
            var categoryTypes = Resolve<IRepository<MessageInboxCategoryType>>();
            // The category types follow the same pattern: the member's name twice and its numeric
            // value as the display order.
            foreach (MessageInboxCategoryTypeTypes type in Enum.GetValues(typeof(MessageInboxCategoryTypeTypes)))
                categoryTypes.Insert(new MessageInboxCategoryType { Name = type.ToString(), SystemName = type.ToString(), DisplayOrder = (int)type });

            // The account is inserted before the templates because each template stores its Id,
            // which the code reads after Insert has run.
            var emailAccount = new EmailAccount { Email = "noreply@albelio.local", DisplayName = "Albelio" };
            Resolve<IRepository<EmailAccount>>().Insert(emailAccount);
            var templates = Resolve<IRepository<MessageTemplate>>();
            // The subject and body keep their %…% tokens literally in the stored template.
            templates.Insert(new MessageTemplate
            {
                Name = "Customer.ApprovedReview", IsActive = true, EmailAccountId = emailAccount.Id,
                Subject = "%Store.Name%. Your review was approved",
                Body = "<p>Hello %Customer.FullName%,</p><p>your review of a specialist was approved and is now shown.</p>"
            });
            // The second template addresses the reviewed specialist rather than the reviewing
            // patient, and it uses the same account.
            templates.Insert(new MessageTemplate
            {
                Name = "OnlineNutritionist.ApprovedReview", IsActive = true, EmailAccountId = emailAccount.Id,
                Subject = "%Store.Name%. A review of you was approved",
                Body = "<p>Hello %OnlineNutritionist.FullName%,</p><p>a patient's review of you was approved and is now shown.</p>"
            });

            var activityLogTypes = Resolve<IRepository<ActivityLogType>>();
            // Name is only the keyword, so each type is listed under its system keyword until
            // renamed.
            foreach (var keyword in new[] { "Document.Uploaded", "Document.Downloaded", "Document.Deleted", "Impersonation.Started", "Account.LockedByAdmin", "Account.UnlockedByAdmin" })
                activityLogTypes.Insert(new ActivityLogType { SystemKeyword = keyword, Name = keyword, Enabled = true });

            // These resources go straight into the repository with LanguageId 1, not through the
            // localization service InstallData uses for its single resource.
            var resources = Resolve<IRepository<LocaleStringResource>>();
            // Resource names are stored exactly as written, and their casing is mixed (common.*
            // lower-case, Admin.* capitalised). A text written here only takes effect if it
            // matches, letter for letter, the name the validator asks for.
            foreach (var (name, value) in new[]
            {
                ("common.fields.required", "The field is required."), ("common.text.maxlength.reached", "The text is too long."),
                ("admin.onlinenutritionist.edit.error.firstname", "The first name is required."),
                ("admin.onlinenutritionist.edit.error.lastname", "The last name is required."),
                ("admin.onlinenutritionist.edit.error.email", "A valid e-mail address is required."),
                ("admin.onlinenutritionist.edit.error.picture", "An active specialist needs a picture."),
                ("admin.onlinenutritionist.edit.error.about", "An active specialist needs an About text."),
                ("admin.onlinenutritionist.edit.error.sessiontypes", "An active specialist needs a session type."),
                ("Account.Fields.Phone.NotValid", "The phone number is not valid."), ("Account.Fields.Country.Required", "The country is required."),
                ("Admin.Customers.Customers.Fields.Phone.Required", "The phone number is required."),
                ("Admin.OnlineNutritionist.SmallDescription.MaxLengthError", "The short description has at most 80 characters."),
                ("Admin.OnlineNutritionist.Language.SpokenLanguage.Error", "An active specialist needs a spoken language."),
                ("Admin.OnlineNutritionist.MedicalAssistant.FirstName.Required", "The assistant's first name is required."),
                ("Admin.OnlineNutritionist.MedicalAssistant.LastName.Required", "The assistant's last name is required."),
                ("Admin.OnlineNutritionist.MedicalAssistant.Email.Required", "The assistant's e-mail is required."),
                ("Admin.OnlineNutritionist.MedicalAssistant.Phone.Required", "The assistant's phone is required."),
                ("Location.Address.TooLong", "The address is too long."), ("Location.PhoneNumber.TooLong", "The phone number is too long."),
                ("Location.PhoneNumber.NotValid", "The phone number is not valid."),
                ("Admin.Configuration.Languages.Fields.Name.Required", "The name is required."),
                ("Admin.Configuration.Languages.Fields.UniqueSeoCode.Required", "The code is required."),
                ("Admin.Configuration.Languages.Fields.DisplayOrder.Required", "The display order is required.")
            })
                resources.Insert(new LocaleStringResource { LanguageId = 1, ResourceName = name, ResourceValue = value });
        }
    }
}
