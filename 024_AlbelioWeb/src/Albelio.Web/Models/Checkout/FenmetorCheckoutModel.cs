using FluentValidation.Attributes;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Checkout
{
    /// <summary>
    /// Groups billing, shipping, shipping method, payment method and payment info models; these are
    /// public fields and start null.
    /// </summary>
    public class FenmetorCheckoutModel : BaseAlbelioModel
    {
        public CheckoutBillingAddressModel BillingAdress;
        public CheckoutShippingAddressModel ShippingAddress;
        public CheckoutShippingMethodModel ShippingMethod;
        public CheckoutPaymentMethodModel PaymentMethod;
        public CheckoutPaymentInfoModel PaymentInfo;
    }
}
