using Albelio.Services.Localization;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Security;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using PagedList;


namespace Albelio.Web.Controllers
{
    public partial class WorkController : BasePublicController
    {
        #region Fields
        private readonly IWorkModelFactory _workModelFactory;

        #endregion

        #region Ctor

        public WorkController(IWorkModelFactory workModelFactory
            )
        {
            _workModelFactory = workModelFactory;
        }

        #endregion

        #region Work
        #region Paging
        /// <summary>
        /// A missing page becomes page 1, and other values go to ToPagedList unchanged.
        /// </summary>
        public ActionResult Work(int? page)
        {

            #region Paged List
            // gets list. is done on the server
            var list = _workModelFactory.GetAllWorksPublish();
            // With 9 per page, page 4 shows items 28 to 36.
            var pageSize = 9;

            // this is what does the paging. you tell it what page and how big the page size is.
            var pagedList = list.ToPagedList(page??1,pageSize);


            #endregion
            return View(pagedList);

        }

        /// <summary>
        /// workid defaults to 0, so a request that omits it still binds and passes 0 to the
        /// factory.
        /// </summary>
        public ActionResult WorkItem(int workid = 0)
        {
            var model = _workModelFactory.GetWordPulishById(workid);
          
            return View(model);
        }
        #endregion
        #endregion
    }

}
