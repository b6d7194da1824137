/*
 * Turns the public strategy entries for the current visitor's language into a list of view models
 * holding title, full text and creation time. The constructor only stores its dependencies. The
 * method reads the language id from the work context, queries the strategy service with it and
 * projects each entry into a model. Callers always receive a list, which is empty when the service
 * returns null.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Strategy;
using Albelio.Services.Helpers;
using Albelio.Services.Media;
using Albelio.Services.Strategy;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Models.Strategy;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Web.Factories
{
    public class StrategyModelFactory : IStrategyModelFactory
    {
        #region Fields

        /// <summary>
        /// Supplies the entries; it is queried again on every call of the method below.
        /// </summary>
        private readonly IStrategyService _strategyService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly IPictureService _pictureService;
        private readonly IDateTimeHelper _dateTimeHelper;

        private readonly ICacheManager _cacheManager;
        private readonly MediaSettings _mediaSettings;
        private readonly StrategySettings _strategySettings;
        private readonly CustomerSettings _customerSettings;
        private readonly CaptchaSettings _captchaSettings;

        #endregion

        #region Constructors

        public StrategyModelFactory(IStrategyService strategyService, IWorkContext workContext,
            IStoreContext storeContext, IPictureService pictureService,
            IDateTimeHelper dateTimeHelper, ICacheManager cacheManager,
            MediaSettings mediaSettings, StrategySettings strategySettings,
            CustomerSettings customerSettings, CaptchaSettings captchaSettings)
        {
            this._strategyService = strategyService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._pictureService = pictureService;
            this._dateTimeHelper = dateTimeHelper;

            this._cacheManager = cacheManager;
            this._mediaSettings = mediaSettings;
            this._strategySettings = strategySettings;
            this._customerSettings = customerSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Prepare strategy item list model
        /// </summary>
        /// <returns>Strategy item list model</returns>
        public virtual IList<StrategyItemModel> GetAllStrategyItemListModel()
        {
            // The language id is read on each call, so the result follows whatever working
            // language the visitor has at that moment.
            var strategyItems = _strategyService.GetAllStrategyPublic(_workContext.WorkingLanguage.Id);
            // A null from the service becomes an empty list, so the method never returns null.
            if (strategyItems != null)
            {
                // Unlike the service item model, only three fields are copied and no meta fields
                // are set. CreatedOn takes CreatedOnUtc as is, and the projection stays deferred
                // until ToList.
                var models = strategyItems.Select(x => new StrategyItemModel
                {
                    Title = x.Title,
                    Full = x.Full,
                    CreatedOn = x.CreatedOnUtc
                }
                );
                // ToList evaluates the projection once into a new list.
                return models.ToList();
            }
            else
            {
                return new List<StrategyItemModel>();
            }
        }

        #endregion
    }
}
