/*
 * Serves the public certification list page: List takes the prepared item list from the
 * certification model factory and renders it with the default view, adding no filtering, paging or
 * language handling of its own. Collaborators and settings are constructor-injected into read-only
 * fields assigned once, so the controller carries no mutable state across requests.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Certification;
using Albelio.Services.Events;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Security;
using Albelio.Services.Seo;
using Albelio.Services.Stores;
using Albelio.Web.Models.Certification;
using Albelio.Web.Framework.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Services.Messages;
using Albelio.Core;
using Albelio.Services.Media;
using Albelio.Web.Factories;
using Albelio.Core.Domain.Certification;

namespace Albelio.Web.Controllers
{
    /// <summary>
    /// The HTTPS requirement attribute on the class applies to List and to every action declared in
    /// this controller.
    /// </summary>
    [AlbelioHttpsRequirement(SslRequirement.Yes)]
    public class CertificationController : BasePublicController
    {
        #region Fields

        /// <summary>
        /// Source of the model rendered by List; the controller does not alter what the factory
        /// includes or the order it returns.
        /// </summary>
        private readonly ICertificationModelFactory _certificationModelFactory;
        private readonly ICertificationService _certificationService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IWebHelper _webHelper;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly IStoreMappingService _storeMappingService;
        private readonly IPermissionService _permissionService;
        private readonly IEventPublisher _eventPublisher;
        private readonly CertificationSettings _certificationSettings;
        private readonly LocalizationSettings _localizationSettings;
        private readonly CaptchaSettings _captchaSettings;

        #endregion

        #region Ctor

        /// <summary>
        /// The container supplies every dependency; each is stored as given, with no checks or
        /// fallbacks.
        /// </summary>
        public CertificationController(
            ICertificationModelFactory certificationModelFactory,
            ICertificationService certificationService,
            IWorkContext workContext,
            IStoreContext storeContext,
            ILocalizationService localizationService,
            IWorkflowMessageService workflowMessageService,
            IWebHelper webHelper,
            ICustomerActivityService customerActivityService,
            IStoreMappingService storeMappingService,
            IPermissionService permissionService,
            IEventPublisher eventPublisher,
            CertificationSettings  certificationSettings,
            LocalizationSettings localizationSettings,
            CaptchaSettings captchaSettings
            )
        {
            this._certificationModelFactory = certificationModelFactory;
            this._certificationService = certificationService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._localizationService = localizationService;
            this._workflowMessageService = workflowMessageService;
            this._webHelper = webHelper;
            this._customerActivityService = customerActivityService;
            this._storeMappingService = storeMappingService;
            this._permissionService = permissionService;
            this._eventPublisher = eventPublisher;
            this._certificationSettings = certificationSettings;
            this._localizationSettings = localizationSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The factory result is handed to View unchanged, so a null or empty result reaches the
        /// view as is; the view name comes from the action name, List.
        /// </summary>
        public virtual ActionResult List()
        {
            var models = _certificationModelFactory.GetAllCertificationItemListModel();
            return View(models);
        }

        #endregion
    }
}
