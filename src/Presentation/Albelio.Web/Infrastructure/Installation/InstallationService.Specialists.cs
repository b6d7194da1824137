using System;
using Albelio.Core.Data;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Doctors;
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
        /// account with the review e-mails' templates and the activity log types
        /// </summary>
        protected virtual void InstallSpecialistsData()
        {
            T Resolve<T>() where T : class => EngineContext.Current.Resolve<T>();
            var settingService = Resolve<ISettingService>();
            settingService.SetSetting("localizationsettings.defaultadminlanguageid", 1);

            var countries = Resolve<IRepository<Country>>();
            foreach (var (name, code) in new[] { ("Romania", "RO"), ("Germany", "DE"), ("United Kingdom", "GB"), ("United States", "US") })
                countries.Insert(new Country { Name = name, TwoLetterIsoCode = code, Published = true, DisplayOrder = 1 });
            settingService.SetSetting("countrysettings.primarystorecountryid", 1);

            Resolve<IRepository<LanguageNomenclator>>().Insert(new LanguageNomenclator { Name = "English", Code = "en", DisplayOrder = 1 });

            var sessionTypes = Resolve<IRepository<OnlineNutritionistSessionType>>();
            foreach (ConsultationType type in Enum.GetValues(typeof(ConsultationType)))
                sessionTypes.Insert(new OnlineNutritionistSessionType { Name = type.ToString(), Enabled = true, CreatedOnUtc = DateTime.UtcNow });

            var categories = Resolve<IRepository<MessageInboxCategory>>();
            foreach (MessageInboxCategoryTypes category in Enum.GetValues(typeof(MessageInboxCategoryTypes)))
                categories.Insert(new MessageInboxCategory { Name = category.ToString(), SystemName = category.ToString(), ShowToMessages = true, ShowToNotifications = true, DisplayOrder = (int)category });
            var categoryTypes = Resolve<IRepository<MessageInboxCategoryType>>();
            foreach (MessageInboxCategoryTypeTypes type in Enum.GetValues(typeof(MessageInboxCategoryTypeTypes)))
                categoryTypes.Insert(new MessageInboxCategoryType { Name = type.ToString(), SystemName = type.ToString(), DisplayOrder = (int)type });

            var emailAccount = new EmailAccount { Email = "noreply@albelio.local", DisplayName = "Albelio" };
            Resolve<IRepository<EmailAccount>>().Insert(emailAccount);
            var templates = Resolve<IRepository<MessageTemplate>>();
            templates.Insert(new MessageTemplate
            {
                Name = "Customer.ApprovedReview", IsActive = true, EmailAccountId = emailAccount.Id,
                Subject = "%Store.Name%. Your review was approved",
                Body = "<p>Hello %Customer.FullName%,</p><p>your review of a specialist was approved and is now shown.</p>"
            });
            templates.Insert(new MessageTemplate
            {
                Name = "OnlineNutritionist.ApprovedReview", IsActive = true, EmailAccountId = emailAccount.Id,
                Subject = "%Store.Name%. A review of you was approved",
                Body = "<p>Hello %OnlineNutritionist.FullName%,</p><p>a patient's review of you was approved and is now shown.</p>"
            });

            var activityLogTypes = Resolve<IRepository<ActivityLogType>>();
            foreach (var keyword in new[] { "Document.Uploaded", "Document.Downloaded", "Document.Deleted", "Impersonation.Started", "Account.LockedByAdmin", "Account.UnlockedByAdmin" })
                activityLogTypes.Insert(new ActivityLogType { SystemKeyword = keyword, Name = keyword, Enabled = true });
        }
    }
}
