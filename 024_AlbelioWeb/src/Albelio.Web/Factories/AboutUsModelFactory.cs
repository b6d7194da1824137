/*
 * Builds the view models for the public about-us list. It asks the about-us service for the
 * entries in the current working language and copies each entry's title, body, meta fields and
 * creation time into an item model. The dependencies come in through the constructor and are kept
 * in read-only fields. A null result from the service becomes an empty list, so callers always get
 * a list back.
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
using Albelio.Web.Models.AboutUs;
using Albelio.Services.AboutUs;
using Albelio.Core.Domain.AboutUs;

#endregion Using Namespaces

namespace Albelio.Web.Factories
{
    public partial class AboutUsModelFactory : IAboutUsModelFactory
    {
        #region Fields
        /// <summary>
        /// Source of the about-us entries; it is queried once on each call of the list method.
        /// </summary>
        private readonly IAboutUsService _aboutUsService;
        /// <summary>
        /// Gives the current working language, whose id selects which entries the service returns.
        /// </summary>
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly IPictureService _pictureService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ICacheManager _cacheManager;
        private readonly MediaSettings _mediaSettings;
        private readonly AboutUsSettings _aboutUsSettings;
        private readonly CustomerSettings _customerSettings;
        private readonly CaptchaSettings _captchaSettings;
        #endregion

        #region Constructors

        /// <summary>
        /// Stores each injected dependency as given; nothing is checked for null here, so a missing
        /// dependency only fails when code that uses it runs.
        /// </summary>
        public AboutUsModelFactory(IAboutUsService aboutUsService,
            IWorkContext workContext, IStoreContext storeContext, IPictureService pictureService,
            IDateTimeHelper dateTimeHelper, ICacheManager cacheManager, MediaSettings mediaSettings,
            AboutUsSettings aboutUsSettings, CustomerSettings customerSettings, CaptchaSettings captchaSettings)
        {
            this._aboutUsService = aboutUsService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._pictureService = pictureService;
            this._dateTimeHelper = dateTimeHelper;
            this._cacheManager = cacheManager;
            this._mediaSettings = mediaSettings;
            this._aboutUsSettings = aboutUsSettings;
            this._customerSettings = customerSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion
        public virtual IList<AboutUsItemModel> GetAllAboutUsItemListModel()
        {
            // The language id is read at call time, so the result follows the language of the
            // current request, not a value fixed at construction.
            var items = _aboutUsService.GetAllAboutUsPublic(_workContext.WorkingLanguage.Id);
            if (items != null)
            {
                // The projection keeps the service's order and makes one model per entry, so an
                // empty collection gives an empty list. CreatedOn gets the stored UTC value as it
                // is, with no time zone conversion in this method.
                var model = items.Select(x => new AboutUsItemModel
                {
                    Title = x.Title,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    Full = x.Full,
                    CreatedOn = x.CreatedOnUtc
                }).ToList();
                return model;
            }
            else
            {
                // A null from the service is replaced by a new empty list, so views can loop over
                // the result without checking for null.
                return new List<AboutUsItemModel>();
            }
        }
    }
}
