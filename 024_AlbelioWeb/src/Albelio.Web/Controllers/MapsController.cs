/*
 * Renders the maps page from data returned by the category service.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Maps;

using Albelio.Services.Catalog;

namespace Albelio.Web.Controllers
{
    public class MapsController : Controller
    {
        #region Fields

        private readonly ICategoryService _categoryService;

        #endregion

        #region Constructors

        public MapsController(ICategoryService categoryService)
        {
            _categoryService = categoryService;
        }

        #endregion

        // GET: Maps
        public ActionResult Index()
        {
            // Calls GetMapsByOnly with true and passes its result to the view unchanged.
            var model = _categoryService.GetMapsByOnly(true);
            return View(model);
        }
    }
}
