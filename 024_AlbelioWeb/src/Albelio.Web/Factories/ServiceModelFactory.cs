/*
 * Builds the public service list for the visitor's current language. The working language id from
 * the work context is passed to the service-entry service, and each returned record is copied into
 * an item model with title, body, meta fields and creation time. The constructor keeps every
 * injected dependency in a readonly field, and the list method reads the service and the work
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Service;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Media;
using Albelio.Services.Service;
using Albelio.Services.Seo;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Models.Service;

namespace Albelio.Web.Factories
{
    public class ServiceModelFactory : IServiceModelFactory
    {
        #region Fields
        private readonly IServiceService _serviceService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;

        private readonly IPictureService _pictureService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ICacheManager _cacheManager;
        private readonly MediaSettings _mediaSettings;
        private readonly ServiceSettings _serviceSettings;
        private readonly CustomerSettings _customerSettings;
        private readonly CaptchaSettings _captchaSettings;
        #endregion

        #region Constructors

        /// <summary>
        /// All dependencies are set once here and stay fixed through the readonly fields.
        /// </summary>
        public ServiceModelFactory(IServiceService serviceService,
            IWorkContext workContext,IStoreContext storeContext,
            IPictureService pictureService,
            IDateTimeHelper dateTimeHelper,
            ICacheManager cacheManager,
            MediaSettings mediaSettings, 
            ServiceSettings serviceSettings,
            CustomerSettings customerSettings,
            CaptchaSettings captchaSettings)
        {
            this._serviceService = serviceService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._pictureService = pictureService;
            this._dateTimeHelper = dateTimeHelper;
            this._cacheManager = cacheManager;
            this._mediaSettings = mediaSettings;
            this._serviceSettings = serviceSettings;
            this._customerSettings = customerSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null service result becomes an empty list, so the method never returns null.
        /// </summary>
        public virtual IList<ServiceItemModel> GetAllServiceItemListModel()
        {
            // The working language at call time selects the records. This method holds no cache,
            // so each call asks the service again.
            var items = this._serviceService.GetAllServicePublic(this._workContext.WorkingLanguage.Id);

            if(items!=null)
            {
                // This Select is deferred and runs once inside ToList below. CreatedOn is copied
                // from CreatedOnUtc unchanged.
                var model = items.Select(x => new ServiceItemModel()
                {
                    Title = x.Title,
                    Full = x.Full,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    CreatedOn = x.CreatedOnUtc
                });

                // ToList fixes the items, so later enumeration by the caller does not project
                // again.
                return model.ToList();
            }
            else
            {
                // An empty list rather than null matches the non-null branch's contract.
                return new List<ServiceItemModel>();
            }
        }

        #endregion

    }
}
