using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core.Infrastructure;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Web.Framework.Localization;

namespace Albelio.Web.Framework.Controllers
{
    /// <summary>
    /// Base controller
    /// </summary>
    public abstract partial class BaseController : Controller
    {
        /// <summary>
        /// Key of the notifications kept in TempData for the page that shows them
        /// </summary>
        public const string NotificationsKey = "albelio.notifications";

        /// <summary>
        /// A message for the next page (persistForTheNextRequest) or for the page this request shows
        /// </summary>
        protected virtual void SuccessNotification(string message, bool persistForTheNextRequest = true)
        {
            AddNotification("success", message, persistForTheNextRequest);
        }

        protected virtual void ErrorNotification(string message, bool persistForTheNextRequest = true)
        {
            AddNotification("error", message, persistForTheNextRequest);
        }

        protected virtual void ErrorNotification(Exception exception, bool persistForTheNextRequest = true, bool logException = true)
        {
            if (logException)
                EngineContext.Current.Resolve<ILogger>().Error(exception.Message, exception);
            AddNotification("error", exception.Message, persistForTheNextRequest);
        }

        private void AddNotification(string type, string message, bool persistForTheNextRequest)
        {
            var data = persistForTheNextRequest ? (IDictionary<string, object>)TempData : ViewData;
            var notifications = data.TryGetValue(NotificationsKey, out var list) ? (List<string>)list : new List<string>();
            notifications.Add(type + ": " + message);
            data[NotificationsKey] = notifications;
        }

        /// <summary>
        /// Adds a locale of the model for each language, configure filling its values
        /// </summary>
        protected virtual void AddLocales<TLocalizedModelLocal>(ILanguageService languageService, IList<TLocalizedModelLocal> locales,
            Action<TLocalizedModelLocal, int> configure = null) where TLocalizedModelLocal : ILocalizedModelLocal
        {
            foreach (var language in languageService.GetAllLanguages(true))
            {
                var locale = Activator.CreateInstance<TLocalizedModelLocal>();
                locale.LanguageId = language.Id;
                configure?.Invoke(locale, locale.LanguageId);
                locales.Add(locale);
            }
        }
    }
}
