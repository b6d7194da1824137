/*
 * Renders the public strategy page. The constructor receives the strategy model factory and
 * service, work and store contexts, localization, messaging, logging, store mapping, permission
 * and event services, and three settings objects, keeping each in a readonly field. The List
 * action reads only the model factory and passes every strategy item model it returns to the view.
 */
using Albelio.Core;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Strategy;
using Albelio.Services.Events;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Services.Strategy;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Security;
using Albelio.Web.Framework.Security.Captcha;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    [AlbelioHttpsRequirement(SslRequirement.No)]
    public partial class StrategyController : BasePublicController
    {
        #region Fields

        /// <summary>
        /// Builds the strategy item models, so the list's content and order are decided in the
        /// factory.
        /// </summary>
        private readonly IStrategyModelFactory _strategyModelFactory;
        private readonly IStrategyService _strategyService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IWebHelper _webHelper;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly IStoreMappingService _storeMappingService;
        private readonly IPermissionService _permissionService;
        private readonly IEventPublisher _eventPublisher;
        private readonly StrategySettings _strategySettings;
        private readonly LocalizationSettings _localizationSettings;
        private readonly CaptchaSettings _captchaSettings;

        #endregion

        #region Ctor

        /// <summary>
        /// All dependencies must be available when the controller is built, because this is its
        /// only constructor.
        /// </summary>
        public StrategyController(IStrategyModelFactory strategyModelFactory,
            IStrategyService strategyService,
            IWorkContext workContext,
            IStoreContext storeContext,
            ILocalizationService localizationService,
            IWorkflowMessageService workflowMessageService,
            IWebHelper webHelper,
            ICustomerActivityService customerActivityService,
            IStoreMappingService storeMappingService,
            IPermissionService permissionService,
            IEventPublisher eventPublisher,
            StrategySettings strategySettings,
            LocalizationSettings localizationSettings,
            CaptchaSettings captchaSettings)
        {
            // Readonly fields are set only in this constructor, so each instance keeps the same
            // services for its lifetime.
            _strategyModelFactory = strategyModelFactory;
            _strategyService = strategyService;
            _workContext = workContext;
            _storeContext = storeContext;
            _localizationService = localizationService;
            _workflowMessageService = workflowMessageService;
            _webHelper = webHelper;
            _customerActivityService = customerActivityService;
            _storeMappingService = storeMappingService;
            _permissionService = permissionService;
            _eventPublisher = eventPublisher;
            _strategySettings = strategySettings;
            _localizationSettings = localizationSettings;
            _captchaSettings = captchaSettings;
        }

        #endregion

        #region Strategy

        public virtual ActionResult List()
        {
            // No paging or filtering is applied. The factory's list, empty or not, reaches the
            // view unchanged.
            var model = _strategyModelFactory.GetAllStrategyItemListModel();
            return View(model);
        }

        #endregion
    }

}
