using System.Collections.Generic;
using System.Web.Mvc;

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

        protected virtual void SuccessNotification(string message)
        {
            AddNotification("success", message);
        }

        protected virtual void ErrorNotification(string message)
        {
            AddNotification("error", message);
        }

        private void AddNotification(string type, string message)
        {
            var notifications = TempData[NotificationsKey] as List<string> ?? new List<string>();
            notifications.Add(type + ": " + message);
            TempData[NotificationsKey] = notifications;
        }
    }
}
