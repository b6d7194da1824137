using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Services.Payments;

namespace Albelio.Web.Framework.Controllers
{
    /// <summary>
    /// Base controller for payment plugins
    /// </summary>
    public abstract partial class BasePaymentController : BasePluginController
    {
        /// <summary>
        /// Validates the payment info form of the checkout
        /// </summary>
        public abstract IList<string> ValidatePaymentForm(FormCollection form);

        /// <summary>
        /// Gets the payment info of the checkout's payment info form
        /// </summary>
        public abstract ProcessPaymentRequest GetPaymentInfo(FormCollection form);
    }
}
