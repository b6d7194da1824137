/*
 * Renders the public recruitment pages: a list of every recruitment item and a detail page for one
 * item chosen by id. Both actions ask the recruitment model factory for their model and hand it to
 * a view. The constructor also receives services, contexts and settings objects, stored in
 * readonly fields.
 */
using Albelio.Core;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Recruitment;
using Albelio.Services.Events;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Recruitment;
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
    public partial class RecruitmentController : BasePublicController
    {
        #region Fields

        /// <summary>
        /// Source of both the list models and the single-item model used by the two actions below.
        /// </summary>
        private readonly IRecruitmentModelFactory _recruitmentModelFactory;
        private readonly IRecruitmentService _recruitmentService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IWebHelper _webHelper;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly IStoreMappingService _storeMappingService;
        private readonly IPermissionService _permissionService;
        private readonly IEventPublisher _eventPublisher;
        private readonly RecruitmentSettings _recruitmentSettings;
        private readonly LocalizationSettings _localizationSettings;
        private readonly CaptchaSettings _captchaSettings;

        #endregion

        #region Ctor

        /// <summary>
        /// All fourteen dependencies must be supplied when the controller is created; there is no
        /// other constructor.
        /// </summary>
        public RecruitmentController(IRecruitmentModelFactory recruitmentModelFactory,
            IRecruitmentService recruitmentService,
            IWorkContext workContext,
            IStoreContext storeContext,
            ILocalizationService localizationService,
            IWorkflowMessageService workflowMessageService,
            IWebHelper webHelper,
            ICustomerActivityService customerActivityService,
            IStoreMappingService storeMappingService,
            IPermissionService permissionService,
            IEventPublisher eventPublisher,
            RecruitmentSettings recruitmentSettings,
            LocalizationSettings localizationSettings,
            CaptchaSettings captchaSettings
            )
        {
            // Readonly fields are assigned only here, so each instance keeps the same services for
            // its lifetime.
            _recruitmentModelFactory = recruitmentModelFactory;
            _recruitmentService = recruitmentService;
            _workContext = workContext;
            _storeContext = storeContext;
            _localizationService = localizationService;
            _workflowMessageService = workflowMessageService;
            _webHelper = webHelper;
            _customerActivityService = customerActivityService;
            _storeMappingService = storeMappingService;
            _permissionService = permissionService;
            _eventPublisher = eventPublisher;
            _recruitmentSettings = recruitmentSettings;
            _localizationSettings = localizationSettings;
            _captchaSettings = captchaSettings;
        }

        #endregion

        #region Recruitment

        public virtual ActionResult List()
        {
            // The factory's list reaches the view without paging or filtering; an empty list still
            // renders the page.
            var model = _recruitmentModelFactory.GetAllRecruitmentItemListModel();
            return View(model);
        }

        /// <summary>
        /// The default of 0 lets the action run when recruitmentid is absent from the request. Zero
        /// is then passed to the factory like any other id, so what an unknown id produces depends
        /// on GetRecruitmentPulishById.
        /// </summary>
        public ActionResult RecruitmentItem(int recruitmentid = 0)
        {
            // The id goes straight to the factory without any check, so the model handed to the
            // view may reflect a missing item.
            var model = _recruitmentModelFactory.GetRecruitmentPulishById(recruitmentid);

            return View(model);
        }
        #endregion
    }

}
