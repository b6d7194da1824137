/*
 * Serves the public construction pages: a homepage partial that also tells the view whether the
 * browser looks mobile, a detail page for one item chosen by id, and a paged list of published
 * items. Each action asks the construction model factory for its model and passes it straight to a
 * view, so all loading and mapping happen in the factory.
 */
using Albelio.Core;
using Albelio.Services.Localization;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Security;
using Albelio.Web.Models.Catalog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PagedList;

namespace Albelio.Web.Controllers
{
    public partial class ConstructionController : BasePublicController
    {
        #region Fields

        private readonly IConstructionModelFactory _constructionModelFactory;
        private readonly ICatalogModelFactory _catalogModelFactory;
        #endregion

        #region Ctor

        public ConstructionController(ICatalogModelFactory catalogModelFactory,
            IConstructionModelFactory constructionModelFactory)
        {
            _catalogModelFactory = catalogModelFactory;
            _constructionModelFactory = constructionModelFactory;
        }

        #endregion

        public virtual ActionResult HomepageConstructions()
        {
            // The null check must come first because Request.UserAgent can be null and Contains
            // would then throw; the match is a case-sensitive substring test, so agents containing
            // "Mobile" also count.
            if (Request.UserAgent != null && Request.UserAgent.Contains("Mobi"))
            {
                ViewBag.CheckIsMobile = true;
            }
            else
            {
                ViewBag.CheckIsMobile = false;
            }

            var model = _constructionModelFactory.PrepareHomepageConstructionsModels();

            return PartialView(model);


        }
        /// <summary>
        /// consItemId is a non-nullable int with no default, so MVC refuses a request that leaves
        /// it out rather than passing zero.
        /// </summary>
        public virtual ActionResult ConstructionsItems(int consItemId)
        {
            var model = _constructionModelFactory.GetConstructionsPulishById(consItemId);

            return View(model);
        }

        #region Project Completed

        public ActionResult ProjectCompleted(int? page)
        {

            #region Paged List
            // gets list. is done on the server
            var list = _constructionModelFactory.GetAllConstructionPublish();
            // Nine items per page, so page 2 holds items 10 to 18; a missing page number falls
            // back to page 1.
            var pageSize = 9;

            // this is what does the paging. you tell it what page and how big the page size is.
            var pagedList = list.ToPagedList(page ?? 1, pageSize);


            #endregion


            return View(pagedList);
        }
        #endregion
    }

}
