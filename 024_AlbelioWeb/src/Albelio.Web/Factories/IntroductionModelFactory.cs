/*
 * Builds the public introduction list for the visitor's current language. The certification-style
 * flow is repeated here: the working language id from the work context selects records in the
 * introduction service, and each record is copied into an item model with title, meta fields, body
 * text and creation time. The constructor stores every injected service and settings object in
 * readonly fields, and the list method reads the service and the work context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Introduction;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Media;
using Albelio.Services.Introduction;
using Albelio.Services.Seo;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Models.Introduction;

namespace Albelio.Web.Factories
{
    public class IntroductionModelFactory : IIntroductionModelFactory
    {
        #region Fields
        private readonly IIntroductionService _introductionService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly IPictureService _pictureService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ICacheManager _cacheManager;
        private readonly MediaSettings _mediaSettings;
        private readonly IntroductionSettings _introductionSettings;
        private readonly CustomerSettings _customerSettings;
        private readonly CaptchaSettings _captchaSettings;
        #endregion

        #region Constructors

        /// <summary>
        /// Dependencies are taken once here and kept in readonly fields for the factory's lifetime.
        /// </summary>
        public IntroductionModelFactory(IIntroductionService introductionService,
            IWorkContext workContext, IStoreContext storeContext,
            IPictureService pictureService,
            IDateTimeHelper dateTimeHelper,
            ICacheManager cacheManager,
            MediaSettings mediaSettings, 
            IntroductionSettings introductionSettings,
            CustomerSettings customerSettings,
            CaptchaSettings captchaSettings)
        {
            this._introductionService = introductionService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._pictureService = pictureService;
            this._dateTimeHelper = dateTimeHelper;
            this._cacheManager = cacheManager;
            this._mediaSettings = mediaSettings;
            this._introductionSettings = introductionSettings;
            this._customerSettings = customerSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Never returns null: a null service result is turned into an empty list.
        /// </summary>
        public virtual IList<IntroductionItemModel> GetAllIntroductionItemListModel()
        {
            // The result depends only on the working language at call time. A call made under
            // another language yields that language's records.
            var items = this._introductionService.GetAllIntroductionPublic(this._workContext.WorkingLanguage.Id);

            if(items!=null)
            {
                // The projection is deferred until ToList below. CreatedOn keeps the stored UTC
                // timestamp with no time-zone conversion here.
                var model = items.Select(x => new IntroductionItemModel()
                {
                    Title = x.Title,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    Full = x.Full,
                    CreatedOn = x.CreatedOnUtc
                });

                // ToList builds every item once, so the caller's later loops reuse the same model
                // objects instead of projecting again.
                return model.ToList();
            }
            else
            {
                // Returning an empty list keeps the result non-null, matching the other branch.
                return new List<IntroductionItemModel>();
            }
        }

        #endregion

    }
}
