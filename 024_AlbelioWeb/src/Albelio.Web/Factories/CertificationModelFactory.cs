/*
 * Builds the public certification list for the visitor's current language. The working language id
 * from the work context goes to the certification service, and each returned record is copied into
 * a flat item model with its title, body, meta fields and creation time. The constructor keeps
 * every injected service and settings object in a readonly field, and the list method reads the
 * service and the work context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Certification;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Media;
using Albelio.Services.Certification;
using Albelio.Services.Seo;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Models.Certification;

namespace Albelio.Web.Factories
{
    public class CertificationModelFactory : ICertificationModelFactory
    {
        #region Fields
        private readonly ICertificationService _certificationService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;

        private readonly IPictureService _pictureService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ICacheManager _cacheManager;
        private readonly MediaSettings _mediaSettings;
        private readonly CertificationSettings _certificationSettings;
        private readonly CustomerSettings _customerSettings;
        private readonly CaptchaSettings _captchaSettings;
        #endregion

        #region Constructors

        /// <summary>
        /// All dependencies arrive once through the constructor and are held in readonly fields, so
        /// they cannot be swapped after construction.
        /// </summary>
        public CertificationModelFactory(ICertificationService certificationService,
            IWorkContext workContext,IStoreContext storeContext,
            IPictureService pictureService,
            IDateTimeHelper dateTimeHelper,
            ICacheManager cacheManager,
            MediaSettings mediaSettings, 
            CertificationSettings certificationSettings,
            CustomerSettings customerSettings,
            CaptchaSettings captchaSettings)
        {
            this._certificationService = certificationService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._pictureService = pictureService;
            this._dateTimeHelper = dateTimeHelper;
            this._cacheManager = cacheManager;
            this._mediaSettings = mediaSettings;
            this._certificationSettings = certificationSettings;
            this._customerSettings = customerSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Never returns null. A null service result becomes an empty list, so a view can loop over
        /// the result without checking it first.
        /// </summary>
        public virtual IList<CertificationItemModel> GetAllCertificationItemListModel()
        {
            // The working language alone picks the records. If the language changes between two
            // calls, the second call returns a different list, because this method does no caching
            // of its own.
            var items = this._certificationService.GetAllCertificationPublic(this._workContext.WorkingLanguage.Id);

            if(items!=null)
            {
                // Select is deferred, so no model is built until ToList below runs the projection
                // once. CreatedOn receives the stored UTC value unchanged.
                var model = items.Select(x => new CertificationItemModel()
                {
                    Title = x.Title,
                    Full = x.Full,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    CreatedOn = x.CreatedOnUtc
                });

                // Materialising here means later enumerations by the caller do not run the
                // projection again.
                return model.ToList();
            }
            else
            {
                // An empty list, rather than null, gives callers the same shape as the non-null
                // branch.
                return new List<CertificationItemModel>();
            }
        }

        #endregion

    }
}
