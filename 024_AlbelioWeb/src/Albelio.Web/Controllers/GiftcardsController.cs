/*
 * Runs a gift card purchase flow in the storefront, plus a balance lookup and a list of pending
 * orders paid with quantity-based cards. The POST to Index handles the two card types differently.
 * A by-quantity card is saved straight away as an inactive gift card and the flow ends at
 * Completed. A by-value card is added to a freshly emptied cart, and the form model is stored in
 * the session. SelectPaymentMethod and Summary then read that same session model, and the chosen
 * payment method travels as a store-scoped customer attribute. The POST to Summary places the
 * order. Completed clears the session entries and the customer's checkout data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Security;
using Albelio.Core.Domain.Shipping;
using Albelio.Core.Domain.Tax;
using Albelio.Core.Plugins;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Security;
using Albelio.Services.Tax;
using Albelio.Web.Fenmetor;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Security;
using Albelio.Web.Models.Common;
using Albelio.Web.Models.Fenmetor.Giftcards;



namespace Albelio.Web.Controllers
{

    /// <summary>
    /// Each action that continues the checkout reads the GiftcardViewModel saved under _sessionKey,
    /// and returns to Index when the session holds nothing.
    /// </summary>
    public class GiftcardsController : BasePublicController
    {
        #region Fields
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly TaxSettings _taxSettings;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private readonly ICustomerService _customerService;
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly ITaxService _taxService;
        private readonly AddressSettings _addressSettings;
        private readonly OrderSettings _orderSettings;
        private readonly IOrderService _orderService;
        private readonly IWebHelper _webHelper;
        private readonly IOrderProcessingService _orderProcessingService;
        private readonly PaymentSettings _paymentSettings;
        private readonly IPluginFinder _pluginFinder;
        private readonly IGiftCardService _giftCardService;
        private readonly IPriceFormatter _priceFormatter;
        private readonly ICacheManager _cacheManager;
        private readonly ICurrencyService _currencyService;
        private readonly IPaymentService _paymentService;
        private readonly HttpContextBase _httpContext;
        /// <summary>
        /// Session slot for the in-progress GiftcardViewModel. Index POST writes it,
        /// SelectPaymentMethod and Summary read it, and DoSomeCleaning sets it to null.
        /// </summary>
        private readonly string _sessionKey;
        private readonly IProductService _productService;
        private readonly IShoppingCartService _shoppingCartService;
        private readonly IProductAttributeParser _productAttributeParser;
        
        #endregion

        #region Constructors
        /// <summary>
        /// All collaborators are injected. The session key is the one value fixed here, so every
        /// action that reads the session uses the same slot.
        /// </summary>
        public GiftcardsController(IDateTimeHelper dateTimeHelper, TaxSettings taxSettings, ILocalizationService localizationService, 
            IWorkContext workContext, IStoreContext storeContext, ICustomerService customerService, IGenericAttributeService genericAttributeService, 
            ITaxService taxService, AddressSettings addressSettings, OrderSettings orderSettings, IOrderService orderService, 
            IWebHelper webHelper, IOrderProcessingService orderProcessingService, PaymentSettings paymentSettings, IPluginFinder pluginFinder,
            HttpContextBase httpContext, IPaymentService paymentService, ICacheManager cacheManager, IGiftCardService giftCardService, IPriceFormatter priceFormatter,
            ICurrencyService currencyService, IShoppingCartService shoppingCartService, IProductService productService, IProductAttributeParser productAttributeParser)
        {
            _dateTimeHelper = dateTimeHelper;
            this._taxSettings = taxSettings;
            this._localizationService = localizationService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._customerService = customerService;
            this._genericAttributeService = genericAttributeService;
            this._taxService = taxService;
            this._addressSettings = addressSettings;
            this._orderSettings = orderSettings;
            this._orderService = orderService;
            this._webHelper = webHelper;
            this._cacheManager = cacheManager;
            this._giftCardService = giftCardService;
            this._priceFormatter = priceFormatter;
            this._orderProcessingService = orderProcessingService;
            this._currencyService = currencyService;
            this._paymentService = paymentService;
            this._pluginFinder = pluginFinder;
            this._httpContext = httpContext;
            this._paymentSettings = paymentSettings;
            this._sessionKey = "Giftcardkoop";
            this._shoppingCartService = shoppingCartService;
            this._productService = productService;
            _productAttributeParser = productAttributeParser;


        }

        #endregion
        /// <summary>
        /// Renders its view with no model.
        /// </summary>
        public ActionResult List()
        {
          return View();  
        }
        /// <summary>
        /// Builds the purchase form for registered customers. Anyone else gets a 401 result before
        /// any model is built.
        /// </summary>
        public ActionResult Index()
        {
            if (!_workContext.CurrentCustomer.IsRegistered())
            {
                return new HttpUnauthorizedResult();
            }

            var customer = _workContext.CurrentCustomer;
            
            var viewModel = new GiftcardViewModel();
            // -1 matches the value of the placeholder item added next, so no real card type starts
            // out selected.
            viewModel.GiftCardTypeId = -1;
            viewModel.CustomTypes.Add(new SelectListItem() { Value = "-1", Selected = true, Text = "Select E-Gift card type" });
            viewModel.CustomTypes.Add(new SelectListItem() { Value = Convert.ToString((int) GiftCardType.ByValue), Text = "by Value" });
            viewModel.CustomTypes.Add(new SelectListItem() { Value = Convert.ToString((int)GiftCardType.ByQuantity), Text = "by Quantity" });


            // The currency list comes from the per-language, per-store cache filled by
            // GetCurrencies. The dropdown uses the currency ids as its values.
            var curr = this.GetCurrencies();
            var currCode = _workContext.WorkingCurrency.CurrencyCode;
            foreach (var c in curr)
            {
                viewModel.Currencies.Add(new SelectListItem() { Text = c.Name, Value = Convert.ToString(c.Id) });
            }


            viewModel.SenderName = customer.GetFullName();
            viewModel.SenderEmail = _workContext.CurrentCustomer.Email;
            // The default delivery is tomorrow's date at midnight, server local time. The POST
            // later moves whatever date is chosen to noon.
            viewModel.DeliveryTime = DateTime.Now.AddDays(1).Date;
            return View(viewModel);
        }


        /// <summary>
        /// Handles the submitted form. A by-quantity card ends here with a direct insert. A
        /// by-value card continues to payment selection through the session.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(GiftcardViewModel model)
        {
            // ToList takes a separate copy of the items, so deleting from the cart in the loop
            // below does not disturb the iteration.
            var cart = _workContext.CurrentCustomer.ShoppingCartItems
                .Where(sci => sci.ShoppingCartType == ShoppingCartType.ShoppingCart)
                .LimitPerStore(_storeContext.CurrentStore.Id)
                .ToList();
            //other way Clear shoppingcart

            if (cart != null)
            {
                // Empties the current store's shopping cart, so the gift card product becomes the
                // only item the later PlaceOrder call can see.
                if (cart.Count > 0) foreach (var sc in cart) _shoppingCartService.DeleteShoppingCartItem(sc, false);
            }
            //add product  to cart
            int pdid = 3;
            // The catalog product is picked by fixed id: 2 for the by-value type, 3 otherwise.
            if (model.GiftCardTypeId == (int)GiftCardType.ByValue) pdid = 2;

            var product = _productService.GetProductById(pdid);

            // Keeps only the chosen date and sets the time to 12:00, so a date picked with 09:30
            // becomes that date at 12:00. PreparePaymentMethodModel compares against this noon
            // value.
            var deliveryTime = model.DeliveryTime.Date;
            var noon = new TimeSpan(12, 0, 0);
            deliveryTime = deliveryTime + noon;
            model.DeliveryTime = deliveryTime;

            string quantity = "";
            if (model.GiftCardTypeId == (int)GiftCardType.ByValue)
            {
               
                // Overwrites the price on the loaded product object with the entered value, before
                // the product is passed to AddToCart.
                product.Price = model.GiftcardValue;
                //get Selected Currency
                var curr = this.GetCurrencies().FirstOrDefault(x => x.Id.Equals(model.CurrencyID));
                // Looks up the currency by the posted CurrencyID in the cached list and keeps its
                // symbol on the model for the later views.
                model.SelectedCurrency = curr.CurrencySymbol;
            }
            else
            {
                quantity = Convert.ToString(model.Quantity);
                // In the by-quantity branch the product price is set to the quantity. The branch
                // returns before the product is used.
                product.Price = model.Quantity;
                

                 // Amount holds the quantity rather than money. The card gets a newly generated
                 // coupon code, starts inactive and not notified, and stores the noon-adjusted
                 // delivery time.
                 var  giftCardByQuantity = new Albelio.Core.Domain.Orders.GiftCard()
                {
                     GiftCardTypeId=(int)GiftCardType.ByQuantity,
                    Amount = model.Quantity,
                    IsGiftCardActivated = false, // needs to be activated by the recipient
                    GiftCardCouponCode = _giftCardService.GenerateGiftCardCode(),
                    RecipientName = model.RecipientName,
                    RecipientEmail = model.RecipientEmail,
                    IsRecipientNotified = false,
                    SenderName = model.SenderName,
                    SenderEmail = _workContext.CurrentCustomer.Email,
                    Message = model.Message,
                    CreatedOnUtc = DateTime.UtcNow,             
                    DeliveryTime = model.DeliveryTime
                };
                
                // The card is saved without a cart item, an order or a session model, and
                // Completed then clears the session and checkout data.
                _giftCardService.InsertGiftCard(giftCardByQuantity);
                return RedirectToAction("Completed");
            
            }
          
            // quantity is still an empty string here, because only the by-quantity branch assigns
            // it and that branch returns. The delivery time is converted from the user's time zone
            // to UTC and passed in as a string.
            string attributesXml = "";
            attributesXml = _productAttributeParser.AddGiftCardAttribute(attributesXml, model.RecipientName, model.RecipientEmail, model.SenderName, _workContext.CurrentCustomer.Email, model.Message, quantity, Convert.ToString(_dateTimeHelper.ConvertToUtcTime(model.DeliveryTime, _dateTimeHelper.CurrentTimeZone)));


            // Adds one unit of the product, carrying the gift card attributes, to the current
            // store's cart. The returned list holds any warnings.
            var addToCartWarnings = _shoppingCartService.AddToCart(_workContext.CurrentCustomer, 
                product, ShoppingCartType.ShoppingCart, _storeContext.CurrentStore.Id, attributesXml, decimal.Zero, 
                null, null, 1, true, 0, "");
            // Turns the numeric type id into the enum, which Summary and the Summary POST compare
            // against.
            model.GiftCardType = (GiftCardType)Enum.ToObject(typeof(GiftCardType), model.GiftCardTypeId);
            model.SenderEmail = _workContext.CurrentCustomer.Email;

            ActionResult res;
            // Any warning sends the customer back to a new form. The warnings themselves are not
            // passed on.
            if (addToCartWarnings.Count > 0)
            {
               
                res = RedirectToAction("Index");
            }
            else
            {
                // Only a successful add stores the model in the session, and that is what unlocks
                // the payment and summary steps.
                _httpContext.Session[_sessionKey] = model;
                res = RedirectToAction("SelectPaymentMethod");
            }

            return res;

        }

        /// <summary>
        /// Without a session model the flow restarts at Index. Otherwise the model is filled with
        /// payment methods and rendered.
        /// </summary>
        public ActionResult SelectPaymentMethod()
        {
            GiftcardViewModel model = _httpContext.Session[_sessionKey] == null ? null : (GiftcardViewModel)Session[_sessionKey];
            if (model == null)
            {
                return RedirectToAction("Index");
            }

            // 0 means no country filter. With countries enabled, this assumes the customer has a
            // billing address with a country.
            var filterByCountryId = 0;
            if (_addressSettings.CountryEnabled)
            {
                filterByCountryId = _workContext.CurrentCustomer.BillingAddress.Country.Id;
            }

            //payment methods
            model.PaymentMethods = PreparePaymentMethodModel(filterByCountryId, model.DeliveryTime);

            // The view receives the session model with its newly filled PaymentMethods list.
            return View(model);

        }

        /// <summary>
        /// Accepts a payment method system name. An empty name, an unknown plugin, an inactive
        /// method or one not allowed for this store each send the customer back to the GET.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult SelectPaymentMethod(string paymentmethod)
        {
            GiftcardViewModel model = _httpContext.Session[_sessionKey] == null ? null : (GiftcardViewModel)Session[_sessionKey];
            if (model == null)
            {
                return RedirectToAction("Index");
            }

            if (String.IsNullOrEmpty(paymentmethod))
                return RedirectToAction("SelectPaymentMethod");

            //Find the selected payment method
            var paymentMethodInst = _paymentService.LoadPaymentMethodBySystemName(paymentmethod);
            // All three checks must pass. The short-circuit means a null plugin is never asked
            // about its active state or its descriptor.
            if (paymentMethodInst == null ||
                !paymentMethodInst.IsPaymentMethodActive(_paymentSettings) ||
                !_pluginFinder.AuthenticateStore(paymentMethodInst.PluginDescriptor, _storeContext.CurrentStore.Id))
            {
                return RedirectToAction("SelectPaymentMethod");
            }

            //save
            _genericAttributeService.SaveAttribute(_workContext.CurrentCustomer, SystemCustomerAttributeNames.SelectedPaymentMethod, paymentmethod, _storeContext.CurrentStore.Id);
            // Only a display form of the name is kept on the model. The raw system name stays in
            // the customer attribute.
            model.paymentmethod = FenmetorHelper.FormatPaymentMethod(paymentmethod);
            return RedirectToAction("Summary");
        }
        /// <summary>
        /// Shows the session model for confirmation. ViewBag.Gc gets a text label for the two known
        /// types and the enum value itself for any other.
        /// </summary>
        public ActionResult Summary()
        {
            GiftcardViewModel model = _httpContext.Session[_sessionKey] == null ? null : (GiftcardViewModel)Session[_sessionKey];
            if (model == null)
            {
                
                return RedirectToAction("Index");
            }
            if(model.GiftCardType== GiftCardType.ByValue)
            ViewBag.Gc = "by value";
            else
                if (model.GiftCardType == GiftCardType.ByQuantity)
            ViewBag.Gc = "by Quantity";
            else
                ViewBag.Gc = model.GiftCardType;

            return View(model);
        }

        /// <summary>
        /// Places the order for the current customer and store, using the payment method saved
        /// earlier. The posted form collection is not read.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Summary(FormCollection frm)
        {
            GiftcardViewModel model = _httpContext.Session[_sessionKey] == null ? null : (GiftcardViewModel)Session[_sessionKey];
            if (model == null)
            {
                return RedirectToAction("Index");
            }
            var processPaymentRequest = new ProcessPaymentRequest();

            // Throttles repeated orders by throwing an exception that carries the localized
            // message, rather than returning a view.
            if (!IsMinimumOrderPlacementIntervalValid(_workContext.CurrentCustomer))
                throw new Exception(_localizationService.GetResource("Checkout.MinOrderPlacementInterval"));

            processPaymentRequest.StoreId = _storeContext.CurrentStore.Id;
            processPaymentRequest.CustomerId = _workContext.CurrentCustomer.Id;

            
           
            // Read from the same store-scoped attribute that the SelectPaymentMethod POST wrote.
            var paymentmethodsystemname =
                _workContext.CurrentCustomer.GetAttribute<string>(SystemCustomerAttributeNames.SelectedPaymentMethod,
                    _genericAttributeService, _storeContext.CurrentStore.Id);

            processPaymentRequest.PaymentMethodSystemName = paymentmethodsystemname; 
            var result = _orderProcessingService.PlaceOrder(processPaymentRequest);

            // On failure the summary view is shown again with the session model, which stays in
            // the session.
            if (result.Success)
            {
                //check if it is bought by quantity
                if (model.GiftCardType == GiftCardType.ByQuantity)
                {
                    // For a by-quantity model, the gift cards bought with the placed order are
                    // activated and no payment post-processing is run.
                    int bestellingid = result.PlacedOrder.Id;
                    ProcessGiftcardByQty(bestellingid);
                }
                else
                {
                    // Clears the OrderPaymentInfo session entry before the payment plugin
                    // post-processes the new order.
                    _httpContext.Session["OrderPaymentInfo"] = null;
                    var postProcessPaymentRequest = new PostProcessPaymentRequest
                    {
                        Order = result.PlacedOrder
                    };
                    _paymentService.PostProcessPayment(postProcessPaymentRequest);

                    // When the plugin has already started a redirect or a POST, plain content is
                    // returned so that no second redirect is issued.
                    if (_webHelper.IsRequestBeingRedirected || _webHelper.IsPostBeingDone)
                    {
                        //redirection or POST has been done in PostProcessPayment
                        return Content("Redirected");
                    }
                    // Two named payment plugins are sent to Checkout's Pay action with the order
                    // id in the BestellingId session entry. They differ only in the route value
                    // passed, ccpay empty or vtpay true.
                    if (paymentmethodsystemname != null)
                    {
                        if (paymentmethodsystemname.Equals("Payments.VeritransCreditCard", StringComparison.OrdinalIgnoreCase))
                        {
                            _httpContext.Session["BestellingId"] = result.PlacedOrder.Id;
                            return RedirectToAction("Pay", "Checkout", new { ccpay = "" });
                        }

                        if (paymentmethodsystemname.Equals("Payments.VeritransVTWeb", StringComparison.OrdinalIgnoreCase))
                        {
                            _httpContext.Session["BestellingId"] = result.PlacedOrder.Id;
                            return RedirectToAction("Pay", "Checkout", new { vtpay = true });
                        }
                    }
                }

                // Every other successful order ends at Completed, which clears the session and
                // checkout data.
                return RedirectToAction("Completed");
            }
            return View(model);
        }

        /// <summary>
        /// Cleans up first and then renders the view. This action is reached both after a placed
        /// order and right after a by-quantity card is inserted.
        /// </summary>
        public ActionResult Completed()
        {
           DoSomeCleaning();

            return View();
        }

        /// <summary>
        /// Does nothing for a non-positive id or when no order is found. Otherwise it sets the
        /// activated flag to true for the gift cards bought with that order.
        /// </summary>
        private void ProcessGiftcardByQty(int bestellingid)
        {
            //get the order
            if (bestellingid > 0)
            {
                var order = _orderService.GetOrderById(bestellingid);
                if (order != null)
                {
                    _orderProcessingService.SetActivatedValueForPurchasedGiftCards(order, true);
                }
            }
        }
        /// <summary>
        /// Reloads the customer by id, clears both session entries used by this flow, then resets
        /// the customer's checkout data for the current store.
        /// </summary>
        [NonAction]
        private void DoSomeCleaning()
        {
            var customer = _customerService.GetCustomerById(_workContext.CurrentCustomer.Id);

            // Erase session data
            _httpContext.Session[_sessionKey] = null;
            _httpContext.Session["BestellingId"] = null;

            //clear shipping options and payment methods
            _customerService.ResetCheckoutData(customer, _storeContext.CurrentStore.Id, true, true, true, true, true);
        }

        /// <summary>
        /// Returns the store's currencies as models holding the id, the localized name and a
        /// symbol. The list is cached per working language and per store.
        /// </summary>
        private List<CurrencyModel> GetCurrencies()
        {
            // Both the language id and the store id are part of the key, so localized names cached
            // for one language are not served to another.
            var availableCurrencies = _cacheManager.Get(string.Format("Albelio.pres.currencies.all-{0}-{1}", _workContext.WorkingLanguage.Id, _storeContext.CurrentStore.Id),
              () =>
              {
                  //get currencies
                  var currenciesAll = _currencyService.GetAllCurrencies(false, _storeContext.CurrentStore.Id)
                  .Select(x =>
                  {
                      //currency model
                      var currencyModel = new CurrencyModel
                          {

                              Id = x.Id,
                              Name = x.GetLocalized(y => y.Name),
                                 // default to currency code if no display locale is set
                                  CurrencySymbol = (!string.IsNullOrEmpty(x.DisplayLocale)) ? new System.Globalization.RegionInfo(x.DisplayLocale).CurrencySymbol : x.CurrencyCode
                          };
                      return currencyModel;
                  }).ToList();
                  return currenciesAll;
              });
            return availableCurrencies;
        }

        /// <summary>
        /// Lists the active Standard and Redirection payment methods for the customer, store and
        /// country. Bank transfer is left out when delivery is less than a day away, and the list
        /// is empty when there is no delivery time.
        /// </summary>
        [NonAction]
        private List<GiftcardViewModel.PaymentMethodModel> PreparePaymentMethodModel(int filterByCountryId, DateTime? deliverytime)
        {
            var model = new List<GiftcardViewModel.PaymentMethodModel>();
            var paymentMethods = _paymentService
                .LoadActivePaymentMethods(_workContext.CurrentCustomer.Id, _storeContext.CurrentStore.Id, filterByCountryId)
                .Where(pm => pm.PaymentMethodType == PaymentMethodType.Standard || pm.PaymentMethodType == PaymentMethodType.Redirection)
                .ToList();

            // i counts methods already added. It goes up only on an add, so Selected marks the
            // first method that is actually listed: if bank transfer is first and gets skipped,
            // the next method becomes the selected one.
            var i = 1;
            foreach (var pm in paymentMethods)
            {
                        var pmModel = new GiftcardViewModel.PaymentMethodModel
                        {
                            Name = pm.GetLocalizedFriendlyName(_localizationService, _workContext.WorkingLanguage.Id),
                            PaymentMethodSystemName = pm.PluginDescriptor.SystemName,
                            LogoUrl ="",
                            Selected = i == 1
                        };
                    // With no delivery time nothing is added, so the method returns an empty list.
                    if (deliverytime.HasValue)
                    {
                        // The check uses server local time against the noon-adjusted delivery. At
                        // 10:00, tomorrow's noon is 26 hours away and every method is kept. At
                        // 14:00 it is 22 hours away and bank transfer is dropped.
                        if(DateTime.Now.AddDays(1)<=deliverytime.GetValueOrDefault())
                        { 
                            //if delivery is after tommorow
                            model.Add(pmModel);
                            i++;
                        }  
                        else
                        {
                            //same day delivery not allow Select payment by banktransfer
                            if (!pm.PluginDescriptor.SystemName.Equals("Payments.BankTransfer", StringComparison.OrdinalIgnoreCase)) { 
                            model.Add(pmModel);
                            i++;
                            } 
                        }
                    }
            }

            return model;
        }

        /// <summary>
        /// Returns false when the current customer's most recent order in this store was created no
        /// more than MinimumOrderPlacementInterval seconds ago. A setting of 0 turns the check off.
        /// </summary>
        [NonAction]
        protected virtual bool IsMinimumOrderPlacementIntervalValid(Customer customer)
        {
            //prevent 2 orders being placed within an X seconds time frame
            if (_orderSettings.MinimumOrderPlacementInterval == 0)
                return true;

            // Takes only the first order returned for the current customer and store.
            var lastOrder = _orderService.SearchOrders(storeId: _storeContext.CurrentStore.Id,
                customerId: _workContext.CurrentCustomer.Id, pageSize: 1)
                .FirstOrDefault();
            if (lastOrder == null)
                return true;

            var interval = DateTime.UtcNow - lastOrder.CreatedOnUtc;
            // The comparison is strict. With an interval of 30, an order placed exactly 30 or 20
            // seconds ago fails, and one placed 31 seconds ago passes.
            return interval.TotalSeconds > _orderSettings.MinimumOrderPlacementInterval;
        }

        /// <summary>
        /// Returns a JSON string describing the remaining balance of an activated card with this
        /// coupon code. A missing code and an inactive card both give the same "does not exist"
        /// text.
        /// </summary>
        [HttpPost]
        public JsonResult CheckBalance(string code)
        {
            var message = "";
            var giftcard = _giftCardService.GetAllGiftCards(isGiftCardActivated: true, giftCardCouponCode: code)
               .FirstOrDefault();
            
            if (giftcard != null)
            {
                if (giftcard.GiftCardType == GiftCardType.ByQuantity)
                {
                    // G0 prints the remaining amount as a plain count, so 3 becomes "Remaining
                    // qty: 3".
                    message = string.Format("Remaining qty: {0:G0}", giftcard.GetGiftCardRemainingAmount());
                }
                else
                {
                    // By-value cards show the remaining amount as a price, through the price
                    // formatter.
                    message = "Remaining balance: " + _priceFormatter.FormatPrice(giftcard.GetGiftCardRemainingAmount(), true, false);
                }
            }
            else message = "Code does not exist";
            return Json(message);
        }

        /// <summary>
        /// Lists, for a registered customer, the orders in which their purchased by-quantity cards
        /// were used. Only cards that are activated and whose recipient was notified count.
        /// </summary>
        public ActionResult PendingPaymentByQty()
        {
            if (!_workContext.CurrentCustomer.IsRegistered())
                return new HttpUnauthorizedResult();

            var customer = _workContext.CurrentCustomer;
            var model = new List<PendingPaymentViewModel>();

            //search the purchased gift cards by the customer
            var purchasedGiftCards = _giftCardService.GetAllGiftCards(isGiftCardActivated: true)
                 .Where(x => x.PurchasedWithOrderItem != null && x.PurchasedWithOrderItem.Order.Customer.Id == customer.Id && x.GiftCardType == GiftCardType.ByQuantity);
    
            //if any get the correcponding orders
            purchasedGiftCards = purchasedGiftCards.Where(x => x.GiftCardType == GiftCardType.ByQuantity && x.IsGiftCardActivated && x.IsRecipientNotified);
            

            // Keyed by gift card id. Only the first usage history entry of each card is kept, so
            // each card yields at most one row, holding that entry's order.
            var gcusageorders= new Dictionary<int, Order>();
            foreach (var p in purchasedGiftCards) 
               { 
                foreach (var q in p.GiftCardUsageHistory)
                {
              
                    if (!gcusageorders.ContainsKey(q.GiftCardId))
                     gcusageorders.Add(q.GiftCardId, q.UsedWithOrder);
                    }
                }
            // When none of the cards has been used, the view is rendered with no model.
            if (gcusageorders.Count > 0)
            {
               
                if (purchasedGiftCards != null)
                {
                    foreach (var usedOrder in gcusageorders)
                    {
                        var po = new PendingPaymentViewModel
                        {
                            OrderId = usedOrder.Value.Id,
                            OrderGuid = usedOrder.Value.OrderGuid,
                            OrderStatus = usedOrder.Value.OrderStatus,
                            PaymentStatus = usedOrder.Value.PaymentStatus,
                            OrderTotal = _priceFormatter.FormatPrice(usedOrder.Value.OrderTotal, true, false),
                            OrderDate = _dateTimeHelper.ConvertToUserTime(usedOrder.Value.CreatedOnUtc, DateTimeKind.Utc)
                        };

                        // Finds the card that matches the dictionary key and copies its recipient,
                        // sender and message onto the row.
                        foreach (var giftCard in purchasedGiftCards)
                        {
                            if (giftCard.Id == usedOrder.Key)
                            {
                                po.Id = giftCard.Id;
                                po.RecipientEmail = giftCard.RecipientEmail;
                                po.ErrorMessage = "";
                                po.Message = giftCard.Message;
                                po.RecipientName = giftCard.RecipientName;
                                po.SenderEmail = giftCard.SenderEmail;
                                po.SenderName = giftCard.SenderName;

                                break;
                            }

                        }
                        model.Add(po);
                    }
                        // Returns the rows in the order their cards were first enumerated.
                        return View(model);
                }
                
            }
            return View();



            
        }

        /// <summary>
        /// Lets a registered customer pay a pending order that uses the Payments.GiftCardsByQty
        /// method. The order id goes in the BestellingId session entry and the customer is sent to
        /// Checkout's Pay action. Any other order, or one that is not found, leads back to the
        /// pending list.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult PayOrderGiftCardByQty(Guid guid)
        {
            //get the order

            if (!_workContext.CurrentCustomer.IsRegistered())
                return new HttpUnauthorizedResult();

            var bestelling = this._orderService.GetOrderByGuid(guid);
            if (bestelling != null)
            {
                // All three conditions must hold. An order whose status or payment has moved past
                // Pending falls through to the redirect back to the list.
                if (bestelling.OrderStatus == OrderStatus.Pending && 
                    bestelling.PaymentStatus == PaymentStatus.Pending && 
                    bestelling.PaymentMethodSystemName.Equals("Payments.GiftCardsByQty", StringComparison.OrdinalIgnoreCase))
                {
                    _httpContext.Session["BestellingId"] = bestelling.Id;
                    return RedirectToAction("Pay", "Checkout", new { vtpay = true });
                }
            }
            return RedirectToAction("PendingPaymentByQty");
        }

    }
}
