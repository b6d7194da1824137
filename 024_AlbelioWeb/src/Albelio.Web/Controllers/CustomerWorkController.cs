/*
 * Shows published customer works from the factory as a paged list, twelve per page.
 */
using System.Web.Mvc;
using Albelio.Web.Factories;
using PagedList;

namespace Albelio.Web.Controllers
{
    public class CustomerWorkController : BasePublicController
    {
        #region Fields

        private readonly ICustomerWorkModelFactory _customerWorkModelFactory;

        #endregion

        #region Const

        public CustomerWorkController(ICustomerWorkModelFactory customerWorkModelFactory)
        {
            _customerWorkModelFactory = customerWorkModelFactory;
        }

        #endregion

        /// <summary>
        /// page defaults to 1; with 12 per page, page 3 covers the 25th to 36th work.
        /// </summary>
        public ActionResult CustomerWork(int? page)
        {
            const int pageSize = 12;
            var customerWorks = _customerWorkModelFactory.GetAllCustomerWorkPublish();
            var pageIndex = page ?? 1;
            return View(customerWorks.ToPagedList(pageIndex, pageSize));
        }
    }
}
