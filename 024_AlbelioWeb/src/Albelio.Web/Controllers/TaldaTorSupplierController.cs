/*
 * Renders the public supplier page, passing every published supplier model from the supplier model
 * factory to the view in one unpaged list.
 */
using Albelio.Services.Localization;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Security;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    public partial class SupplierController : BasePublicController
    {
        #region Fields
        private readonly ISupplierModelFactory _supplierModelFactory;

        #endregion

        #region Ctor

        public SupplierController(ISupplierModelFactory supplierModelFactory
            )
        {
            _supplierModelFactory = supplierModelFactory;
        }

        #endregion

        #region Supplier

        /// <summary>
        /// Unlike the partner and work pages, this action takes no page number and does no paging.
        /// </summary>
        public ActionResult Supplier()
        {
            var model = _supplierModelFactory.GetAllSupplierPublish();
            return View(model);

        }
        #endregion

    }

}
