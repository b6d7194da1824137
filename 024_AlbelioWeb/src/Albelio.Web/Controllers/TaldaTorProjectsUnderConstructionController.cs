/*
 * Serves the projects-under-construction pages: a homepage partial that flags mobile browsers for
 * its view, a paged list, and a detail page for one project chosen by id. Every action takes its
 * model from the projects-under-construction model factory and passes it to a view.
 */
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Media;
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
    public partial class ProjectsUnderConstructionController : BasePublicController
    {
        #region Fields

        private readonly IProjectsUnderConstructionModelFactory _projectsUnderConstructionModelFactory;
        private readonly ICatalogModelFactory _catalogModelFactory;
        #endregion

        #region Ctor

        public ProjectsUnderConstructionController(ICatalogModelFactory catalogModelFactory,
            IProjectsUnderConstructionModelFactory projectsUnderConstructionModelFactory)
        {
            _catalogModelFactory = catalogModelFactory;
            _projectsUnderConstructionModelFactory = projectsUnderConstructionModelFactory;
        }

        #endregion

        public virtual ActionResult HomepageProjectsUnderConstructions()
        {
            // Request.UserAgent can be null, so it is tested before Contains, which would
            // otherwise throw. The case-sensitive match on "Mobi" also catches agents containing
            // "Mobile".
            if (Request.UserAgent != null && Request.UserAgent.Contains("Mobi"))
            {
                ViewBag.CheckIsMobile = true;
            }
            else
            {
                ViewBag.CheckIsMobile = false;
            }

            // The partial view reads ViewBag.CheckIsMobile, so the flag must be set before the
            // view renders, as it is above.
            var model = _projectsUnderConstructionModelFactory.PrepareHomepageProjectsUnderConstructionModels();

            return PartialView(model);


        }

        #region ProjectUnderConstruction 

        public ActionResult ProjectsUnderConstructionListMenu(int? page)
        {

            #region Paged List
            // gets list. is done on the server
            var list = _projectsUnderConstructionModelFactory.GetAllProjectsUnderConstruction();
            // With nine per page and, say, 20 projects there are three pages, and the last holds
            // 2. A missing page means page 1, while PagedList rejects a page number below 1.
            var pageSize = 9;

            // this is what does the paging. you tell it what page and how big the page size is.
            var pagedList = list.ToPagedList(page ?? 1, pageSize);


            #endregion


            return View(pagedList);
        }
        /// <summary>
        /// pucItemId has no default, so MVC refuses a request without it instead of binding zero.
        /// </summary>
        public virtual ActionResult ProjectsUnderConstructionItem(int pucItemId)
        {
            var model = _projectsUnderConstructionModelFactory.GetProjectsUnderConstructionsPulishById(pucItemId);

            return View(model);
        }

        #endregion

    }

}
