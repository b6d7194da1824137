/*
 * Builds the view models for the public activities-history list. It fetches the entries for the
 * current working language from the activities-history service and maps each one to an item model
 * holding its title, body, creation time and meta fields. The constructor receives all
 * dependencies by injection and keeps them in read-only fields. When the service returns null, the
 * method still hands back an empty list instead of null.
 */
#region Using Namespaces

using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Media;
using Albelio.Services.Events;
using Albelio.Services.Helpers;
using Albelio.Services.Media;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Models.ActivitiesHistory;
using Albelio.Services.ActivitiesHistory;
using Albelio.Core.Domain.ActivitiesHistory;

#endregion Using Namespaces

namespace Albelio.Web.Factories
{
    public partial class ActivitiesHistoryModelFactory : IActivitiesHistoryModelFactory
    {
        #region Fields
        /// <summary>
        /// Service that supplies the activities-history entries; the list method calls it once per
        /// request with the working language id.
        /// </summary>
        private readonly IActivitiesHistoryService _activitiesHistoryService;
        /// <summary>
        /// Provides the working language whose id filters the entries.
        /// </summary>
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly IPictureService _pictureService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ICacheManager _cacheManager;
        private readonly MediaSettings _mediaSettings;
        private readonly ActivitiesHistorySettings _activitiesHistorySettings;
        private readonly CustomerSettings _customerSettings;
        private readonly CaptchaSettings _captchaSettings;
        #endregion

        #region Constructors

        /// <summary>
        /// Assigns each injected dependency to its field unchanged; no argument is checked for null
        /// at this point.
        /// </summary>
        public ActivitiesHistoryModelFactory(IActivitiesHistoryService activitiesHistoryService,
            IWorkContext workContext, IStoreContext storeContext, IPictureService pictureService,
            IDateTimeHelper dateTimeHelper, ICacheManager cacheManager, MediaSettings mediaSettings,
            ActivitiesHistorySettings activitiesHistorySettings, CustomerSettings customerSettings, CaptchaSettings captchaSettings)
        {
            this._activitiesHistoryService = activitiesHistoryService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._pictureService = pictureService;
            this._dateTimeHelper = dateTimeHelper;
            this._cacheManager = cacheManager;
            this._mediaSettings = mediaSettings;
            this._activitiesHistorySettings = activitiesHistorySettings;
            this._customerSettings = customerSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion
        public virtual IList<ActivitiesHistoryItemModel> GetAllActivitiesHistoryItemListModel()
        {
            // The language is taken from the work context on every call, so two requests in
            // different languages get different entries.
            var items = _activitiesHistoryService.GetAllActivitiesHistoryPublic(_workContext.WorkingLanguage.Id);
            if (items != null)
            {
                // Each entry becomes exactly one model, in the order the service returned them.
                // CreatedOn is filled straight from CreatedOnUtc, so the value stays in UTC and
                // any local-time display has to convert it later.
                var model = items.Select(x => new ActivitiesHistoryItemModel
                {
                    Title = x.Title,
                    Full = x.Full,
                    CreatedOn = x.CreatedOnUtc,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                }).ToList();
                return model;
            }
            else
            {
                // Null from the service maps to a fresh empty list, so the caller never has to
                // tell "no data" apart from "null".
                return new List<ActivitiesHistoryItemModel>();
            }
        }
    }
}
