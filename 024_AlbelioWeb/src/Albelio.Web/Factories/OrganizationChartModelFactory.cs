/*
 * Builds the public organization-chart entries for the visitor's current language. The working
 * language id from the work context is handed to the organization-chart service, and each returned
 * record becomes an item model holding title, body, meta title, meta description, meta keywords
 * and creation time. The constructor keeps every injected dependency in a readonly field, and the
 * single list method reads the service and the work context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.OrganizationChart;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Media;
using Albelio.Services.OrganizationChart;
using Albelio.Services.Seo;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Models.OrganizationChart;

namespace Albelio.Web.Factories
{
    public class OrganizationChartModelFactory : IOrganizationChartModelFactory
    {
        #region Fields
        private readonly IOrganizationChartService _organizationChartService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;

        private readonly IPictureService _pictureService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ICacheManager _cacheManager;
        private readonly MediaSettings _mediaSettings;
        private readonly OrganizationChartSettings _organizationChartSettings;
        private readonly CustomerSettings _customerSettings;
        private readonly CaptchaSettings _captchaSettings;
        #endregion

        #region Constructors

        /// <summary>
        /// Each dependency is assigned once here, and the readonly fields prevent reassignment
        /// later.
        /// </summary>
        public OrganizationChartModelFactory(IOrganizationChartService organizationChartService,
            IWorkContext workContext,IStoreContext storeContext,
            IPictureService pictureService,
            IDateTimeHelper dateTimeHelper,
            ICacheManager cacheManager,
            MediaSettings mediaSettings, 
            OrganizationChartSettings organizationChartSettings,
            CustomerSettings customerSettings,
            CaptchaSettings captchaSettings)
        {
            this._organizationChartService = organizationChartService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._pictureService = pictureService;
            this._dateTimeHelper = dateTimeHelper;
            this._cacheManager = cacheManager;
            this._mediaSettings = mediaSettings;
            this._organizationChartSettings = organizationChartSettings;
            this._customerSettings = customerSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always yields a list: null from the service maps to an empty list, so the caller never
        /// has to handle null.
        /// </summary>
        public virtual IList<OrganizationChartItemModel> GetAllOrganizationChartItemListModel()
        {
            // The working language read at this moment decides which entries come back. No caching
            // happens in this method, so every call queries the service again.
            var items = this._organizationChartService.GetAllOrganizationChartPublic(this._workContext.WorkingLanguage.Id);

            if(items!=null)
            {
                // Nothing is copied until ToList runs this deferred Select. CreatedOn is filled
                // from CreatedOnUtc as stored, without conversion.
                var model = items.Select(x => new OrganizationChartItemModel()
                {
                    Title = x.Title,
                    Full = x.Full,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    CreatedOn = x.CreatedOnUtc
                });

                // Materialising here gives the caller a fixed list whose items were each built
                // exactly once.
                return model.ToList();
            }
            else
            {
                // An empty list instead of null keeps the return shape the same as the non-null
                // branch.
                return new List<OrganizationChartItemModel>();
            }
        }

        #endregion

    }
}
