/*
 * Renders the public organization chart page. Fourteen services and settings objects are injected
 * through the constructor and stored in readonly fields. The List action uses only the model
 * factory: it asks for every organization chart item model and hands the list to its view.
 */
using Albelio.Core;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.OrganizationChart;
using Albelio.Services.Events;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.OrganizationChart;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Security;
using Albelio.Web.Framework.Security.Captcha;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    [AlbelioHttpsRequirement(SslRequirement.No)]
    public partial class OrganizationChartController : BasePublicController
    {
        #region Fields

        /// <summary>
        /// Supplies the item models shown by List; the controller itself does no mapping.
        /// </summary>
        private readonly IOrganizationChartModelFactory _organizationChartModelFactory;
        /// <summary>
        /// The field name starts with a capital after the underscore, unlike most fields here, so
        /// searches for it must use that exact casing.
        /// </summary>
        private readonly IOrganizationChartService _OrganizationChartService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IWebHelper _webHelper;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly IStoreMappingService _storeMappingService;
        private readonly IPermissionService _permissionService;
        private readonly IEventPublisher _eventPublisher;
        private readonly OrganizationChartSettings _OrganizationChartSettings;
        private readonly LocalizationSettings _localizationSettings;
        private readonly CaptchaSettings _captchaSettings;

        #endregion

        #region Ctor

        /// <summary>
        /// The parameter names begin with capitals and are copied into fields of matching names, so
        /// renaming one means editing the parameter and its assignment together.
        /// </summary>
        public OrganizationChartController(IOrganizationChartModelFactory OrganizationChartModelFactory,
            IOrganizationChartService OrganizationChartService,
            IWorkContext workContext,
            IStoreContext storeContext,
            ILocalizationService localizationService,
            IWorkflowMessageService workflowMessageService,
            IWebHelper webHelper,
            ICustomerActivityService customerActivityService,
            IStoreMappingService storeMappingService,
            IPermissionService permissionService,
            IEventPublisher eventPublisher,
            OrganizationChartSettings OrganizationChartSettings,
            LocalizationSettings localizationSettings,
            CaptchaSettings captchaSettings)
        {
            // These readonly fields can only be set here, so every dependency must be supplied
            // when the controller is created.
            _organizationChartModelFactory = OrganizationChartModelFactory;
            _OrganizationChartService = OrganizationChartService;
            _workContext = workContext;
            _storeContext = storeContext;
            _localizationService = localizationService;
            _workflowMessageService = workflowMessageService;
            _webHelper = webHelper;
            _customerActivityService = customerActivityService;
            _storeMappingService = storeMappingService;
            _permissionService = permissionService;
            _eventPublisher = eventPublisher;
            _OrganizationChartSettings = OrganizationChartSettings;
            _localizationSettings = localizationSettings;
            _captchaSettings = captchaSettings;
        }

        #endregion

        #region Organization chart

        /// <summary>
        /// The factory's list goes to the view with no paging, so a very long chart is rendered in
        /// one page; an empty list still renders the view.
        /// </summary>
        public virtual ActionResult List()
        {
            var model = _organizationChartModelFactory.GetAllOrganizationChartItemListModel();
            return View(model);
        }

        #endregion
    }

}
