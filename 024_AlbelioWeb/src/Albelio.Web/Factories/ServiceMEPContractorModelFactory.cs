/*
 * Turns the public service entries for the current visitor's language into a list of view models.
 * The constructor only stores the injected dependencies. The one method reads the language from
 * the work context and asks the service for the public entries in that language. It then copies
 * each entry's title, full text, three meta fields and creation time into its own model, and
 * returns an empty list when the service returns null.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Service;
using Albelio.Services.Helpers;
using Albelio.Services.Media;
using Albelio.Services.Service;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Models.Service;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Web.Factories
{
    public class ServiceMEPContractorModelFactory : IServiceMEPContractorModelFactory
    {
        #region Fields

        /// <summary>
        /// Source of the entries; its public-list query runs again on every call of the method
        /// below.
        /// </summary>
        private readonly IServiceMEPContractorService _serviceMEPContractorService;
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

        public ServiceMEPContractorModelFactory(IServiceMEPContractorService serviceMEPContractorService, IWorkContext workContext,
            IStoreContext storeContext, IPictureService pictureService,
            IDateTimeHelper dateTimeHelper, ICacheManager cacheManager,
            MediaSettings mediaSettings, ServiceSettings serviceSettings,
            CustomerSettings customerSettings, CaptchaSettings captchaSettings)
        {
            this._serviceMEPContractorService = serviceMEPContractorService;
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
        /// Prepare service item list model
        /// </summary>
        /// <returns>Service item list model</returns>
        public virtual IList<ServiceMEPContractorItemModel> GetAllServiceItemListModel()
        {
            // The working language decides which entries come back, and its id is read fresh on
            // each call, so a language switch between calls changes the result.
            var serviceMEPContractorItems = _serviceMEPContractorService.GetAllServicePublic(_workContext.WorkingLanguage.Id);
            // A null result becomes an empty list rather than being passed on, so callers can
            // enumerate the result without a null check.
            if (serviceMEPContractorItems != null)
            {
                // Select is deferred, so nothing is read from the entries until ToList below.
                // CreatedOn takes CreatedOnUtc unchanged, with no time-zone conversion in this
                // method.
                var models = serviceMEPContractorItems.Select(x => new ServiceMEPContractorItemModel
                {
                    Title = x.Title,
                    Full = x.Full,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    CreatedOn = x.CreatedOnUtc
                }
                );
                // ToList runs the projection once and returns a list that no longer depends on the
                // query, which fits the IList return type.
                return models.ToList();
            }
            else
            {
                return new List<ServiceMEPContractorItemModel>();
            }
        }

        #endregion
    }
}
