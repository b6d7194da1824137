/*
 * Scheduled task that finds customers whose birthday is on the current UTC day and month and gives
 * each eligible one a single-use birthday coupon. Execute reads the voucher amount and type from
 * settings and loads the discounts once, to skip customers who already have this year's voucher.
 * It then fills in missing names from generic attributes, calls GenerateDiscountCode, which
 * inserts the discount, and emails the coupon. The coupon code comes from RandomCode, which draws
 * on one shared cryptographic random number generator.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Albelio.Services.Customers;
using Albelio.Services.Tasks;
using Albelio.Services.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Discounts;
using Albelio.Services.Discounts;
using Albelio.Services.Messages;
using Albelio.Services.Localization;
using Albelio.Services.Configuration;
using Albelio.Services.Logging;
namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class SendBdayTreat : ITask
    {
        private static readonly RandomNumberGenerator _randomGenerator = RandomNumberGenerator.Create();
        private readonly ICustomerService _customerService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly ILanguageService _languageService;
        private readonly IDiscountService _discountService;
        private readonly ISettingService _settingService;
        private readonly ILogger _logger;
        private readonly IGenericAttributeService _genericAttributeService;
        public SendBdayTreat(ICustomerService customerService,
            IWorkflowMessageService workflowMessageService,
            IDiscountService discountService,
            ILanguageService languageService,
            ISettingService settingService,
            ILogger logger,
            IGenericAttributeService genericAttributeService)
        {
            this._customerService = customerService;
            this._workflowMessageService = workflowMessageService;
            this._discountService = discountService;
            this._languageService = languageService;
            this._settingService = settingService;
            this._logger = logger;
            this._genericAttributeService = genericAttributeService;
        }

        public void Execute()
        {
            // When the settings are absent, the defaults are an amount of 0 in fixed-amount mode,
            // so an unconfigured task issues zero-value vouchers.
            var amount = _settingService.GetSettingByKey<decimal>("fenmetor.voucher.amount", 0.00M);
            var isPercentage = _settingService.GetSettingByKey<bool>("fenmetor.voucher.usepercentage", false);
            DateTime date = DateTime.UtcNow.Date;
            var customers = _customerService.GetAllCustomers(null, null, 0, 0, null, null, null, null, null, date.Day, date.Month, null, null ,null, false, null, 0, int.MaxValue);
            if (customers != null)
            {
                // Loaded once before the loop so the duplicate check does not query once per
                // customer. Discounts inserted during this run are not in this list.
                var discounts  = _discountService.GetAllDiscounts().ToList();
                int count = 0;
                foreach (var customer in customers)
                {
                    DateTime? dob = customer.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);
                    if (dob.HasValue)
                    {
                        // Customers with no stored date of birth, or a birth year of 1945 or
                        // earlier, are skipped.
                        if(dob.Value.Year > 1945)
                        {
                            bool hasVoucher = false;
                            //check customer already have birthday voucher
                            if (discounts != null)
                            {
                                // Matches by substring against names built by
                                // GenerateDiscountCode: "Bday Treat <year> (<email>)" contains
                                // "<year> (<email>)". This limits each customer to one voucher per
                                // UTC year.
                                string voucherName = string.Format("{1} ({0})", customer.Email, DateTime.UtcNow.Year);
                                var voucher = discounts.Where(item => (item.Name.Contains(voucherName)) ).ToList();
                                if(voucher != null && voucher.Any())
                                {
                                    hasVoucher = true;
                                }
                            }
                            if (!hasVoucher)
                            {
                                // Blank name properties are filled from generic attributes on the
                                // in-memory customer only; there is no update call here.
                                if (string.IsNullOrWhiteSpace(customer.FirstName))
                                {
                                    var firstname = customer.GetAttribute<string>(SystemCustomerAttributeNames.FirstName);
                                    if (!string.IsNullOrWhiteSpace(firstname))
                                    {
                                        customer.FirstName = firstname;
                                    }
                                }

                                if (string.IsNullOrWhiteSpace(customer.LastName))
                                {
                                    var lastname = customer.GetAttribute<string>(SystemCustomerAttributeNames.LastName);
                                    if(!string.IsNullOrWhiteSpace(lastname))
                                    {
                                        customer.LastName = lastname;
                                    }
                                }
                                // The discount is saved before the email check, so customers
                                // without an email still get a voucher and are counted.
                                var voucher = GenerateDiscountCode(customer, amount, isPercentage);
                                if (!string.IsNullOrEmpty(customer.Email))
                                {
                                    // Uses language id 1, falling back to the first available
                                    // language. If no language exists, the exception ends the run,
                                    // skipping the summary log, while vouchers already inserted
                                    // stay in place.
                                    var defaultLanguage = _languageService.GetLanguageById(1);
                                    if (defaultLanguage == null)
                                        defaultLanguage = _languageService.GetAllLanguages().FirstOrDefault();
                                    if (defaultLanguage == null)
                                        throw new Exception("No languages could be loaded");
                                    _workflowMessageService.SendBdayTreatNotification(customer, voucher, defaultLanguage.Id);
                                }
                                count++;

                            }
                        }
                    }
                }
                // The UTC timestamp comes first in brackets, then the number of vouchers created.
                _logger.Information(string.Format("Schedule task: create bday treat [{1}] {0}",count,DateTime.UtcNow));
            }   

        }
        /// <summary>
        /// Builds and inserts a coupon on the order subtotal that is valid for 30 days and usable
        /// once. Depending on isPercentage, either DiscountAmount or DiscountPercentage holds the
        /// configured amount and the other is zero. The Name pattern must stay in step with the
        /// duplicate check in Execute.
        /// </summary>
        private Discount GenerateDiscountCode(Customer customer, decimal amount, bool isPercentage)
        {
            
            Discount discount = new Discount()
            {
                Name = string.Format("Bday Treat {1} ({0})",customer.Email,DateTime.UtcNow.Year),
                DiscountTypeId = (int)DiscountType.AssignedToOrderSubTotal,
                DiscountAmount = isPercentage ? decimal.Zero : amount,
                DiscountPercentage = isPercentage ? amount : decimal.Zero,
                UsePercentage = isPercentage,
                StartDateUtc = DateTime.UtcNow,
                EndDateUtc = DateTime.UtcNow.AddDays(30),
                RequiresCouponCode = true,
                CouponCode = string.Format("BDAY-{0}", RandomCode()),
                DiscountLimitation = DiscountLimitationType.NTimesOnly,
                DiscountLimitationId = (int)DiscountLimitationType.NTimesOnly,
                DiscountType = DiscountType.AssignedToOrderSubTotal,
                LimitationTimes = 1
                
            };
            this._discountService.InsertDiscount(discount);

            return discount;
        }

        /// <summary>
        /// Returns a value in [min, max) by reducing four random bytes modulo the range width. For
        /// example, min 1000 and max 9999 gives 1000 to 9998. An empty or inverted range returns
        /// min.
        /// </summary>
        private int RandomNumber(int min, int max)
        {
            if (max <= min)
                return min;
            var bytes = new byte[4];
            _randomGenerator.GetBytes(bytes);
            return min + (int)(BitConverter.ToUInt32(bytes, 0) % (uint)(max - min));
        }

        private string RandomString(int size, bool lowerCase)
        {
            StringBuilder builder = new StringBuilder();
            char ch;
            for (int i = 0; i < size; i++)
            {
                // 65 is 'A', so adding 0 to 25 gives an uppercase letter from A to Z.
                ch = Convert.ToChar(65 + RandomNumber(0, 26));
                builder.Append(ch);
            }
            if (lowerCase)
                return builder.ToString().ToLower();
            return builder.ToString();
        }

        private string RandomCode()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(RandomString(3, false));
            builder.Append(RandomNumber(1000, 9999));
            builder.Append(RandomString(2, false));
            return builder.ToString();
        }
    }
}
