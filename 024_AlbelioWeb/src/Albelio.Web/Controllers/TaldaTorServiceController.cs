/*
 * Renders four public service list pages: general services, main contractors, general contractors
 * and MEP contractors. Each list action has its own model factory, and all four factories expose a
 * method named GetAllServiceItemListModel that returns the models for that page. The matching
 * services are injected and stored beside their factories, but the actions read only the
 * factories.
 */
using Albelio.Services.Localization;
using Albelio.Services.Service;
using Albelio.Services.Messages;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Security;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    [AlbelioHttpsRequirement(SslRequirement.No)]
    public partial class ServiceController : BasePublicController
    {
        #region Fields

        /// <summary>
        /// Backs the general List page.
        /// </summary>
        private readonly IServiceModelFactory _serviceModelFactory;
        private readonly IServiceService _serviceService;
        //Service Main Contractor
        private readonly IServiceMainContractorModelFactory _serviceMainContractorModelFactory;
        private readonly IServiceMainContractorService _serviceMainContractorService;

        //ServiceGeneralContractor
        private readonly IServiceGeneralContractorModelFactory _serviceGeneralContractorModelFactory;
        private readonly IServiceGeneralContractorService _serviceGeneralContractorService;

        //MEP Contractor
        private readonly IServiceMEPContractorModelFactory _serviceMEPContractorModelFactory;
        private readonly IServiceMEPContractorService _serviceMEPContractorService;
        #endregion

        #region Ctor

        /// <summary>
        /// The dependencies come in pairs, a factory and a service for each of the four pages.
        /// Adding a page means adding a pair here and assigning both fields below.
        /// </summary>
        public ServiceController(IServiceModelFactory serviceModelFactory,
            IServiceService serviceService,
             IServiceMainContractorModelFactory serviceMainContractorModelFactory,
            IServiceMainContractorService serviceMainContractorService,
             IServiceGeneralContractorModelFactory serviceGeneralContractorModelFactory,
            IServiceGeneralContractorService serviceGeneralContractorService,
            IServiceMEPContractorModelFactory serviceMEPContractorModelFactory,
            IServiceMEPContractorService serviceMEPContractorService
            )
        {
            // Each assignment mirrors a constructor parameter, and the readonly fields cannot be
            // set anywhere else.
            _serviceModelFactory = serviceModelFactory;
            _serviceService = serviceService;

            _serviceMainContractorModelFactory = serviceMainContractorModelFactory;
            _serviceMainContractorService = serviceMainContractorService;

            _serviceGeneralContractorModelFactory = serviceGeneralContractorModelFactory;
            _serviceGeneralContractorService = serviceGeneralContractorService;

            _serviceMEPContractorModelFactory = serviceMEPContractorModelFactory;
            _serviceMEPContractorService = serviceMEPContractorService;
        }

        #endregion

        #region Service

        public virtual ActionResult List()
        {
            // The list goes to the view unchanged, with no paging, whatever its length.
            var model = _serviceModelFactory.GetAllServiceItemListModel();
            return View(model);
        }

        #region Service Main Contractor 
        public virtual ActionResult ListMainContractor()
        {
            // The method name matches the general list, but the field picks the main-contractor
            // factory.
            var model = _serviceMainContractorModelFactory.GetAllServiceItemListModel();
            return View(model);
        }
        #endregion

        #region Service General Contractor 
        public virtual ActionResult ListGeneralContractor()
        {
            // This reads the general-contractor factory, not the general service factory used by
            // List.
            var model = _serviceGeneralContractorModelFactory.GetAllServiceItemListModel();
            return View(model);
        }
        #endregion

        #region Service Mep Contractor 
        public virtual ActionResult ListMEPContractor()
        {
            // The same pattern again: swapping this field for another factory would show the wrong
            // data under this action's view.
            var model = _serviceMEPContractorModelFactory.GetAllServiceItemListModel();
            return View(model);
        }
        #endregion
        #endregion
    }

}
