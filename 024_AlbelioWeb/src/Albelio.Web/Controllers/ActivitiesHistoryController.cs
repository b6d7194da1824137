/*
 * Renders the timeline page for the visitor's working language. List fetches the timeline from the
 * timeline history service, keeps its active entries in their configured order, resolves each
 * entry's picture to a URL through the picture service and wraps the result in a TimeLineModel for
 * the view. When the service finds no timeline, a fresh empty model is rendered instead, so the
 * view is never given a null model. The injected services and settings are held in read-only
 * fields set once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Core;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Services.Messages;
using Albelio.Services.Customers;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Logging;
using Albelio.Services.Events;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Security;
using Albelio.Services.Media;
using Albelio.Services.Seo;
using Albelio.Web.Factories;
using Albelio.Services.ActivitiesHistory;
using Albelio.Web.Models.ActivitiesHistory;
using Albelio.Core.Domain.ActivitiesHistory;
using Albelio.Services.Timeline;
using Albelio.Web.Models.TimeLine;

namespace Albelio.Web.Controllers
{
    /// <summary>
    /// Declared on the class, the HTTPS requirement attribute covers List and any later action.
    /// </summary>
    [AlbelioHttpsRequirement(SslRequirement.Yes)]
    public class ActivitiesHistoryController : BasePublicController
    {
        #region Fields

        private readonly IActivitiesHistoryModelFactory _activitiesHistoryModelFactory;
        private readonly IActivitiesHistoryService _activitiesHistoryService;
        /// <summary>
        /// List reads the timeline through this service, together with the work context for the
        /// language and the picture service for image URLs.
        /// </summary>
        private readonly ITimelineHistoryService _timelineHistoryService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IWebHelper _webHelper;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly IStoreMappingService _storeMappingService;
        private readonly IPermissionService _permissionService;
        private readonly IEventPublisher _eventPublisher;
        private readonly IPictureService _pictureService;
        private readonly ActivitiesHistorySettings _activitiesHistorySettings;
        private readonly LocalizationSettings _localizationSettings;
        private readonly CaptchaSettings _captchaSettings;

        #endregion

        #region Ctor

        /// <summary>
        /// Dependencies are stored as given, without checks or defaults.
        /// </summary>
        public ActivitiesHistoryController(IActivitiesHistoryModelFactory activitiesHistoryModelFactory,
            IActivitiesHistoryService activitiesHistoryService,
            ITimelineHistoryService timelineHistoryService,
            IWorkContext workContext,
            IStoreContext storeContext,
            ILocalizationService localizationService,
            IWorkflowMessageService workflowMessageService,
            IWebHelper webHelper,
            ICustomerActivityService customerActivityService,
            IStoreMappingService storeMappingService,
            IPermissionService permissionService,
            IEventPublisher eventPublisher,
            IPictureService pictureService,
            ActivitiesHistorySettings activitiesHistorySettings,
            LocalizationSettings localizationSettings,
            CaptchaSettings captchaSettings)
        {
            this._activitiesHistoryModelFactory = activitiesHistoryModelFactory;
            this._activitiesHistoryService = activitiesHistoryService;
            this._timelineHistoryService = timelineHistoryService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._localizationService = localizationService;
            this._workflowMessageService = workflowMessageService;
            this._webHelper = webHelper;
            this._customerActivityService = customerActivityService;
            this._storeMappingService = storeMappingService;
            this._permissionService = permissionService;
            this._eventPublisher = eventPublisher;
            this._pictureService = pictureService;
            this._activitiesHistorySettings = activitiesHistorySettings;
            this._localizationSettings = localizationSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion

        #region Methods

        public virtual ActionResult List()
        {
            // Passing the working language id means the result depends on the visitor's current
            // language.
            var model = _timelineHistoryService.GetAllTimelineHistoryHome(_workContext.WorkingLanguage.Id);
            // A null result skips all mapping and falls through to the empty model at the end.
            if (model != null)
            {
                List<TimeLineItemModel> listModels = new List<TimeLineItemModel>();

                // A timeline whose item collection is null still renders, just with an empty item
                // list.
                if (model.TimelineItems != null)
                {
                    // Inactive items are dropped before sorting by OrderBy ascending; items with
                    // OrderBy 3, 1 and 2 where the 2 is inactive come out as 1 then 3.
                    listModels.AddRange(
                        model.TimelineItems
                            .Where(x => x.IsActive).OrderBy(x => x.OrderBy)
                            .Select(x =>
                            {
                                // Each kept item costs one picture lookup by its PictureId and one
                                // URL build, passing 0 and true as the remaining arguments.
                                var itemModel = new TimeLineItemModel
                                {
                                    Description = x.Description,
                                    Year = x.Year,
                                    UrlPicture = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.PictureId), 0, true),
                                };

                                return itemModel;
                            })
                            .ToList()
                    );
                }


                // Only Short and Title are copied from the timeline itself; the items come from
                // the filtered, ordered list built above.
                TimeLineModel timeLineModel = new TimeLineModel()
                {
                    Short = model.Short,
                    Title = model.Title,
                    TimeLineItems = listModels,
                };

                return View(timeLineModel);
            }

            // No timeline for this language yields a new TimeLineModel with no values set, rather
            // than a null model.
            return View(new TimeLineModel());
        }

        #endregion
    }
}
