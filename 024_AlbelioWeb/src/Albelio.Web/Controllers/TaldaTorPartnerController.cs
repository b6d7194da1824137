using Albelio.Services.Localization;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Security;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using PagedList;

namespace Albelio.Web.Controllers
{
    public partial class PartnerController : BasePublicController
    {
        #region Fields
        private readonly IPartnerModelFactory _partnerModelFactory;

        #endregion

        #region Ctor

        public PartnerController(IPartnerModelFactory partnerModelFactory
            )
        {
            _partnerModelFactory = partnerModelFactory;
        }

        #endregion

        #region Partner
        /// <summary>
        /// A missing page becomes page 1. The full published list is fetched before ToPagedList
        /// slices it.
        /// </summary>
        public ActionResult Partner(int? page)
        {

            #region Paged List
            // gets list. is done on the server
            var list = _partnerModelFactory.GetAllPartnerPublish();
            
            
                // With 12 per page, page 2 shows items 13 to 24.
                var pageSize = 12;
            

            // this is what does the paging. you tell it what page and how big the page size is.
            var pagedList = list.ToPagedList(page ?? 1, pageSize);


            #endregion
            return View(pagedList);

        }
        #endregion

    }

}
