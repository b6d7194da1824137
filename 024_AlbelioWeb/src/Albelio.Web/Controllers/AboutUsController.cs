/*
 * Serves the public About Us list page: List asks the injected about-us model factory for the
 * prepared item list and hands it straight to the default view, with no filtering or paging in the
 * controller. All collaborators arrive through constructor injection and are held in read-only
 * fields set once, so a controller instance keeps no other state between calls.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Albelio.Core.Domain.AboutUs;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Customers;
using Albelio.Services.AboutUs;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Services.Events;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Security;
using Albelio.Services.Seo;
using Albelio.Services.Stores;
using Albelio.Web.Models.AboutUs;
using Albelio.Web.Framework.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Services.Messages;
using Albelio.Core;
using Albelio.Services.Media;
using Albelio.Web.Factories;

namespace Albelio.Web.Controllers
{
    /// <summary>
    /// The HTTPS requirement attribute sits on the class, so MVC applies it to List and to any
    /// action added here later.
    /// </summary>
    [AlbelioHttpsRequirement(SslRequirement.Yes)]
    public class AboutUsController : BasePublicController
    {
        #region Fields

        /// <summary>
        /// Each field is readonly and assigned exactly once, in the constructor.
        /// </summary>
        private readonly IAboutUsModelFactory _aboutUsModelFactory;
        private readonly IAboutUsService _aboutUsService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IWebHelper _webHelper;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly IStoreMappingService _storeMappingService;
        private readonly IPermissionService _permissionService;
        private readonly IEventPublisher _eventPublisher;
        private readonly AboutUsSettings _aboutUsSettings;
        private readonly LocalizationSettings _localizationSettings;
        private readonly CaptchaSettings _captchaSettings;

        #endregion

        #region Ctor

        /// <summary>
        /// Every dependency is supplied by the container; the constructor stores each one as given,
        /// without checks or defaults.
        /// </summary>
        public AboutUsController(IAboutUsModelFactory aboutUsModelFactory, IAboutUsService aboutUsService,
            IWorkContext workContext, IStoreContext storeContext,
            ILocalizationService localizationService, IWorkflowMessageService workflowMessageService,
            IWebHelper webHelper, ICustomerActivityService customerActivityService,
            IStoreMappingService storeMappingService,
            IPermissionService permissionService, IEventPublisher eventPublisher,
            AboutUsSettings aboutUsSettings,
            LocalizationSettings localizationSettings, CaptchaSettings captchaSettings)
        {
            this._aboutUsModelFactory = aboutUsModelFactory;
            this._aboutUsService = aboutUsService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._localizationService = localizationService;
            this._workflowMessageService = workflowMessageService;
            this._webHelper = webHelper;
            this._customerActivityService = customerActivityService;
            this._storeMappingService = storeMappingService;
            this._permissionService = permissionService;
            this._eventPublisher = eventPublisher;
            this._aboutUsSettings = aboutUsSettings;
            this._localizationSettings = localizationSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds nothing itself: whatever GetAllAboutUsItemListModel returns, including null or an
        /// empty list, is passed unchanged as the model of the view named after this action.
        /// </summary>
        public virtual ActionResult List()
        {
            var models = _aboutUsModelFactory.GetAllAboutUsItemListModel();
            return View(models);
        }
        #endregion
    }
}
