/*
 * Public activity pages: a paged list, a homepage partial that tells the view whether the browser
 * looks mobile, and a single-item page, each fed by the activities model factory.
 */
using Albelio.Core.Domain.Activities;
using Albelio.Web.Framework.Security;
using Albelio.Web.Models.Activities;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Services.Security;
using Albelio.Services.Seo;
using Albelio.Core;
using Albelio.Web.Framework.Controllers;
using Albelio.Services.Localization;
using Albelio.Web.Factories;
using PagedList;

namespace Albelio.Web.Controllers
{
    public class ActivitiesController : Controller
    {
       
        private readonly IActivitiesModelFactory _activitiesModelFactory;
        #region Const
        public ActivitiesController(IActivitiesModelFactory activitiesModelFactory)
        {
            this._activitiesModelFactory = activitiesModelFactory;
        }
        #endregion

        #region Methods

        /// <summary>
        /// page defaults to 1 and each page holds 6 items, so page 2 shows the 7th to 12th
        /// activity; ToList materialises the factory result before PagedList slices it.
        /// </summary>
        public ActionResult Activities(int? page)
        {
            const int pageSize = 6;
            var activities = _activitiesModelFactory.GetAllActivitiesPublish();
            var pageIndex = page ?? 1;
            return View(activities.ToList().ToPagedList(pageIndex, pageSize));
        }
        public virtual ActionResult HomepageActivities()
        {
            // A missing user agent counts as desktop; any agent string containing "Mobi" sets the
            // flag true.
            if (Request.UserAgent != null && Request.UserAgent.Contains("Mobi"))
            {
                ViewBag.CheckIsMobile = true;
            }
            else
            {
                ViewBag.CheckIsMobile = false;
            }
            var models = _activitiesModelFactory.PrepareHomepageActivitiesModels();
            return PartialView(models);
        }

        /// <summary>
        /// With the default id of 0 the factory returns null, and that null is passed to the view
        /// as the model.
        /// </summary>
        public ActionResult ActivitiesItem(int activitieid=0)
        {
            var model = _activitiesModelFactory.GetActivitiesPulishById(activitieid);
            return View(model);
        }

        #endregion
    }
}
