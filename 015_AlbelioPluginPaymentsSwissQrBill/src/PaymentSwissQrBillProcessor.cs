/*
 * Generates a Swiss QR-bill PDF for a placed order and sends it to the customer as an e-mail
 * attachment; as a payment method it takes no payment itself. PostProcessPaymentAsync reloads the
 * order, works out the amount in the bill currency (CHF or EUR) and picks the matching creditor
 * settings set. It checks that set through TryValidateCreditorFromSettings, builds a Bill with the
 * billing address as debtor and renders it with the QRBill generator. The PDF is written under
 * App_Data with a unique name and older files are pruned.
 * AttachToAlreadyQueuedOrderPlacedCustomerEmailAsync then hooks the PDF onto the unsent
 * order-placed customer e-mail found through the order notes, or resends that notification with
 * the attachment. HidePaymentMethodAsync and ValidatePaymentFormAsync apply the same currency and
 * creditor checks at checkout, while capture, refund, void and both recurring operations return
 * results carrying an error.
 */
using Microsoft.AspNetCore.Http;
using Albelio.Core;
using Albelio.Core.Domain.Cms;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Payments.SwissQrBill.Components;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Directory;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Plugins;
using Albelio.Services.Stores;
using Albelio.Services.Tax;
using Albelio.Services.Customers;
using Albelio.Web.Framework.Infrastructure;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Codecrete.SwissQRBill.Generator;
using Microsoft.AspNetCore.Http.Extensions;
using Albelio.Plugin.Payments.SwissQrBill.Models;
using System.Text.RegularExpressions;
using Albelio.Core.Domain.Customers;

namespace Albelio.Plugin.Payments.SwissQrBill
{
    public class SwissQrBillPaymentProcessor : BasePlugin, IPaymentMethod
    {
        /// <summary>
        /// Gives the primary store currency id, which PostProcessPaymentAsync compares with the
        /// order's customer currency to decide whether the total must be converted.
        /// </summary>
        private readonly CurrencySettings _currencySettings;
        private readonly ICurrencyService _currencyService;
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ILocalizationService _localizationService;
        private readonly IOrderTotalCalculationService _orderTotalCalculationService;
        private readonly IOrderService _orderService;
        private readonly ISettingService _settingService;
        private readonly ITaxService _taxService;
        private readonly IWebHelper _webHelper;
        /// <summary>
        /// One settings object holds two complete creditor sets, one for CHF and one for EUR. Both
        /// PostProcessPaymentAsync and TryValidateCreditorFromSettings choose between them with the
        /// same currency test, so a new creditor field must be added in both places.
        /// </summary>
        private readonly SwissQrBillPaymentSettings _SwissQrBillPaymentSettings;
        private readonly IProductService _productService;
        private readonly IAddressService _addressService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;



        private readonly IWorkflowMessageService _workflowMessageService;
        /// <summary>
        /// Used to map the temp folder, create it, write the PDF and list and delete old bills
        /// during cleanup.
        /// </summary>
        private readonly IAlbelioFileProvider _fileProvider;
        private readonly IMessageTemplateService _messageTemplateService;
        /// <summary>
        /// Looks up and updates the queued order-placed e-mails, and deletes surplus copies, when
        /// the bill is attached.
        /// </summary>
        private readonly IQueuedEmailService _queuedEmailService;
        private readonly ICustomerService _customerService;
        private readonly ICountryService _countryService;
        /// <summary>
        /// Only read in PostProcessPaymentAsync, where an unlicensed state puts a test-version
        /// prefix in front of the bill's unstructured message.
        /// </summary>
        private readonly ISwissQrBillLicenseService _licenseService;
        /// <summary>
        /// Supplies the payment reference for each bill and the creditor validation shared by
        /// checkout and post-processing.
        /// </summary>
        private readonly ISwissQrService _swissQrService;

        /// <summary>
        /// Dependency-injection constructor; it only stores the services and settings and does no
        /// work of its own.
        /// </summary>
        public SwissQrBillPaymentProcessor(CurrencySettings currencySettings,
                  IAddressService addressService,
                ICurrencyService currencyService,
            IGenericAttributeService genericAttributeService,
            IHttpContextAccessor httpContextAccessor,
            ILocalizationService localizationService,
            IOrderTotalCalculationService orderTotalCalculationService,
            IOrderService orderService,
            ISettingService settingService,
            ITaxService taxService,
            IWebHelper webHelper, IProductService productService,
            SwissQrBillPaymentSettings SwissQrBillPaymentSettings,
            IWorkContext workContext,
            IStoreContext storeContext,
            IWorkflowMessageService workflowMessageService,
            IAlbelioFileProvider fileProvider,
            IMessageTemplateService messageTemplateService,
            IQueuedEmailService queuedEmailService,
            ICustomerService customerService,
            ICountryService countryService,
            ISwissQrBillLicenseService licenseService,
            ISwissQrService swissQrService)
        {
            _currencySettings = currencySettings;
            _addressService = addressService;
            _currencyService = currencyService;
            _genericAttributeService = genericAttributeService;
            _httpContextAccessor = httpContextAccessor;
            _localizationService = localizationService;
            _orderTotalCalculationService = orderTotalCalculationService;
            _settingService = settingService;
            _taxService = taxService;
            _webHelper = webHelper;
            _SwissQrBillPaymentSettings = SwissQrBillPaymentSettings;
            _orderService = orderService;
            _productService = productService;
            _workContext = workContext;
            _storeContext = storeContext;

            _workflowMessageService = workflowMessageService;

            _fileProvider = fileProvider;
            _messageTemplateService = messageTemplateService;
            _queuedEmailService = queuedEmailService;
            _customerService = customerService;
            _countryService = countryService;
            _licenseService = licenseService;
            _swissQrService = swissQrService;
        }

        /// <summary>
        /// Returns an error-free result and records nothing. The bill is produced later in
        /// PostProcessPaymentAsync, once the order exists.
        /// </summary>
        public Task<ProcessPaymentResult> ProcessPaymentAsync(ProcessPaymentRequest processPaymentRequest)
        {
            return Task.FromResult(new ProcessPaymentResult());
        }

        public async Task PostProcessPaymentAsync(PostProcessPaymentRequest postProcessPaymentRequest)
        {
            // 0) Order erst nachladen/validieren
            var order = postProcessPaymentRequest.Order;
            // A missing order in the request is treated as a programming error and aborts before
            // any file or e-mail work starts.
            if (order == null)
                throw new AlbelioException("Order is null in PostProcessPaymentRequest.");
            // The order is reloaded by id so the later steps read the stored record (total,
            // currency rate, address ids, custom number) rather than the instance carried in the
            // request. A deleted order throws here.
            order = await _orderService.GetOrderByIdAsync(order.Id)
                    ?? throw new AlbelioException($"Order with id {postProcessPaymentRequest.Order.Id} not found.");

            // 1) Settings
            var settings = _SwissQrBillPaymentSettings;

            // Bill-Currency nur CHF/EUR
            var billCurrency = (order.CustomerCurrencyCode ?? string.Empty).Trim().ToUpperInvariant();
            // An order without a customer currency code is billed in CHF; any code other than CHF
            // or EUR aborts, because the bill only supports those two.
            if (string.IsNullOrEmpty(billCurrency)) billCurrency = "CHF";
            if (billCurrency != "CHF" && billCurrency != "EUR")
                throw new AlbelioException("Swiss QR-bill supports only CHF/EUR. Order currency: " + billCurrency);

            // Shop/Base Currency (CHF?)
            var primaryCurrency = await _currencyService.GetCurrencyByIdAsync(_currencySettings.PrimaryStoreCurrencyId);
            // If the primary currency record cannot be loaded, the store is assumed to run in CHF,
            // so a CHF order is then taken 1:1.
            var primaryCode = (primaryCurrency?.CurrencyCode ?? "CHF").Trim().ToUpperInvariant();

            decimal amount;
            // When the bill currency equals the store's primary currency, the stored OrderTotal is
            // used unchanged; otherwise the rate stored on the order is applied.
            if (string.Equals(billCurrency, primaryCode, StringComparison.OrdinalIgnoreCase))
            {
                // z.B. CHF bestellt, Shop-CHF -> 1:1
                amount = order.OrderTotal;
            }
            else
            {
                // z.B. EUR bestellt, Shop-CHF -> umrechnen
                if (order.CurrencyRate <= 0)
                    throw new AlbelioException($"Invalid currency rate for order {order.Id}: {order.CurrencyRate}");

                // Example: OrderTotal 100.00 with CurrencyRate 0.95 gives 95.00 on the EUR bill. A
                // rate of zero or below was rejected just above, so the amount cannot become zero
                // or change sign this way.
                amount = order.OrderTotal * order.CurrencyRate;
            }

            // The bill carries two decimals. AwayFromZero rounds 12.345 up to 12.35, where the
            // default banker's rounding would give 12.34.
            amount = Math.Round(amount, 2, MidpointRounding.AwayFromZero);




            string currencyCode = (order.CustomerCurrencyCode ?? string.Empty).Trim().ToUpperInvariant();
            if (string.IsNullOrEmpty(currencyCode)) currencyCode = "CHF";
            if (currencyCode != "CHF" && currencyCode != "EUR")
                throw new AlbelioException("Swiss QR-bill supports only CHF/EUR. Order currency: " + currencyCode);

            // 3) Debtor = Billing Address (Order)
            var billingAddress = await _addressService.GetAddressByIdAsync(order.BillingAddressId);
            // A bill cannot be built without a debtor address, so a missing billing address aborts
            // the whole post-processing step.
            if (billingAddress == null)
                throw new AlbelioException($"Billing address not found for order {order.Id}.");

            // BillingAddress enthält Address1 -> Swiss QR-bill erwartet Street/HouseNo
            // Version A: Debtor via Company/Name
            string debtorName = !string.IsNullOrWhiteSpace(billingAddress.Company)
                ? billingAddress.Company
                : (billingAddress.FirstName + " " + billingAddress.LastName).Trim();

            (string Street, string HouseNo) = SplitStreetAndHouseNo(billingAddress.Address1);

            // If no country can be resolved for the billing address, the debtor is reported as
            // located in CH.
            var country = await _countryService.GetCountryByAddressAsync(billingAddress);
            var countryCode = country?.TwoLetterIsoCode ?? "CH";

            string c_account;
            string c_name;
            string c_street;
            string c_houseNo;
            string c_postal;
            string c_town;
            string c_country;

            // The EUR order uses the EUR creditor set and everything else uses the CHF set. This
            // is the same branch TryValidateCreditorFromSettings takes, so the values checked
            // there are the ones copied here.
            if (billCurrency == "EUR")
            {
                c_account = settings.AccountEur;
                c_name = settings.CreditorNameEur;
                c_street = settings.CreditorStreetEur;
                c_houseNo = settings.CreditorHouseNoEur;
                c_postal = settings.CreditorPostalCodeEur;
                c_town = settings.CreditorTownEur;
                c_country = settings.CreditorCountryEur;
            }
            else
            {
                c_account = settings.AccountChf;
                c_name = settings.CreditorNameChf;
                c_street = settings.CreditorStreetChf;
                c_houseNo = settings.CreditorHouseNoChf;
                c_postal = settings.CreditorPostalCodeChf;
                c_town = settings.CreditorTownChf;
                c_country = settings.CreditorCountryChf;
            }

            // Runs the service-side validation on the same settings set before the bill is built,
            // so a misconfiguration surfaces as a message naming the currency and the service's
            // error text.
            if (!TryValidateCreditorFromSettings(billCurrency, out var credErr))
                throw new AlbelioException("Swiss QR-bill creditor settings invalid for " + billCurrency + ": " + credErr);

            {
                // The creditor country is trimmed and upper-cased, and only CH or LI is accepted;
                // the normalized value is written back so the bill gets "CH" even if the setting
                // holds " ch ".
                var creditorCountry = (c_country ?? string.Empty).Trim().ToUpperInvariant();
                if (creditorCountry != "CH" && creditorCountry != "LI")
                    throw new AlbelioException("CreditorCountry must be CH or LI (was: '" + creditorCountry + "').");

                c_country = creditorCountry;
            }



            // Basic required checks (library will throw worse later)
            if (string.IsNullOrWhiteSpace(c_account))
                throw new AlbelioException("Missing " + billCurrency + " creditor account/IBAN in settings.");
            // The house number is the one creditor field not required here, so an empty
            // CreditorHouseNo setting passes these checks and is handed to the bill as is.
            if (string.IsNullOrWhiteSpace(c_name) || string.IsNullOrWhiteSpace(c_street) || string.IsNullOrWhiteSpace(c_postal) || string.IsNullOrWhiteSpace(c_town) || string.IsNullOrWhiteSpace(c_country))
                throw new AlbelioException("Missing " + billCurrency + " creditor address fields in settings.");

            // 2) Bill bauen (Version A: Account als frei definierbarer String aus Settings)
            var bill = new Bill
            {
                Account = c_account,
                Currency = billCurrency,

                Creditor = new Address
                {
                    Name = c_name,
                    Street = c_street,
                    HouseNo = c_houseNo,
                    PostalCode = c_postal,
                    Town = c_town,
                    CountryCode = c_country
                },


                Amount = amount,
                Debtor = new Address
                {
                    Name = debtorName,
                    Street = Street,
                    HouseNo = HouseNo,
                    PostalCode = billingAddress.ZipPostalCode,
                    Town = billingAddress.City,
                    CountryCode = countryCode
                },

                Format = new BillFormat
                {
                    Language = Language.DE,
                    GraphicsFormat = GraphicsFormat.PDF,
                    OutputSize = OutputSize.A4PortraitSheet
                }
            };


            // Referenz richtig setzen
            var store = await _storeContext.GetCurrentStoreAsync();
            // The store name falls back to "Store" when no current store is available; it only
            // appears in the bill's free-text message.
            var storeName = store?.Name ?? "Store";
            // Only affects the text of the bill's message; the bill is produced and sent either
            // way.
            var isLicensed = await _licenseService.IsLicensedAsync();

            // The reference is derived from the creditor account, the order number (custom number,
            // else the numeric id), the creation time and the customer id, so the same order
            // yields the same inputs on every run.
            bill.Reference = _swissQrService.BuildReference(c_account, order.CustomOrderNumber ?? order.Id.ToString(), order.CreatedOnUtc, order.CustomerId);
            // Example: a licensed store named "Store" and order 1042 gives "Order 1042 - Store";
            // without a license the German test-version banner is put in front.
            bill.UnstructuredMessage = (!isLicensed ? "TESTVERSION - NICHT FÜR PRODUKTION ------ " : "") + "Order " + (order.CustomOrderNumber ?? order.Id.ToString()) + " - " + storeName;

            // Produces the full PDF in memory as set by Format: German texts, A4 portrait sheet.
            // Invalid bill data throws from the generator at this point.
            var pdfBytes = QRBill.Generate(bill);

            var fileNameOrderPart = order.CustomOrderNumber ?? order.Id.ToString();
            // z.B. Temp-Ordner im App_Data
            var tempDir = _fileProvider.MapPath("~/App_Data/TempUploads/SwissQrBills/");
            // The folder is created before cleanup and writing so both find it. PDFs whose last
            // write is over six hours old are then removed, so a path stored on a queued e-mail
            // only stays usable for that long.
            _fileProvider.CreateDirectory(tempDir);

            // Alte Rechnungen (> 6h) aufräumen (best effort)
            CleanupOldSwissQrBills(tempDir, TimeSpan.FromHours(6));


            // Datei im temp schreiben
            // Dateiname: QR_Rechnung_yyyymmdd.pdf + eindeutiger Präfix (Guid), um Kollisionen zu vermeiden
            var datePart = DateTime.Now.ToString("yyyyMMdd"); // lokale Zeitbasis (Server)
            // The name the customer sees only carries the server-local day, in the form
            // QR_Rechnung_yyyyMMdd.pdf, so two bills from the same day share it.
            var attachmentFileName = $"QR_Rechnung_{datePart}.pdf";

            // eindeutiger Dateiname auf Disk
            var fullPath = Path.Combine(tempDir, $"{Guid.NewGuid():N}-{attachmentFileName}");

            // On disk the name gets a 32-character hex GUID prefix ("N" format), so same-day bills
            // never overwrite each other; this full path is what ends up on the e-mail.
            await _fileProvider.WriteAllBytesAsync(fullPath, pdfBytes);


            // ---- E-Mail holen
            var customer = await _customerService.GetCustomerByIdAsync(order.CustomerId);
            // The e-mail is looked up after the file is written, so the attachment path exists
            // before any queued e-mail points to it. A missing customer leaves the address null,
            // and then no queued e-mail can match by recipient.
            var customerEmail = customer?.Email;



            // wichtig: erst nach der Order-Placed Mail passiert (ist sie typ. sofort da)
            await AttachToAlreadyQueuedOrderPlacedCustomerEmailAsync(order.Id, customerEmail, fullPath, attachmentFileName);
        }
        /// <summary>
        /// Deletes PDFs in the given folder whose last write is older than maxAge, on a best-effort
        /// basis. Any failure, whether listing the folder or deleting a single file, is swallowed,
        /// so cleanup can never stop a bill from being sent.
        /// </summary>
        private void CleanupOldSwissQrBills(string folderPath, TimeSpan maxAge)
        {
            // The outer catch covers failures in listing the folder itself.
            try
            {
                if (!_fileProvider.DirectoryExists(folderPath))
                    return;

                // Both sides of the age comparison are UTC, so server time-zone changes do not
                // shift the six-hour window.
                var now = DateTime.UtcNow;

                // Only PDFs directly in the folder are considered; subfolders and other file types
                // are left alone.
                var files = _fileProvider.GetFiles(folderPath, "*.pdf", false);

                foreach (var file in files)
                {
                    // A per-file try means a file that is locked or already gone is skipped and
                    // the loop goes on with the rest.
                    try
                    {
                        var lastWriteUtc = System.IO.File.GetLastWriteTimeUtc(file);
                        var age = now - lastWriteUtc;

                        // Example: with maxAge of six hours, a file last written 6 h 1 min ago is
                        // deleted, and one written 5 h 59 min ago stays.
                        if (age > maxAge)
                            _fileProvider.DeleteFile(file);
                    }
                    catch
                    {
                        // bewusst ignorieren (best effort Cleanup)
                    }
                }
            }
            catch
            {
                // bewusst ignorieren (best effort Cleanup)
            }
        }



        /// <summary>
        /// Cuts a single address line into street and house number. The regex needs the street part
        /// to end in a non-digit, then whitespace, then a number that starts with digits and may
        /// carry trailing letters or digits.
        /// </summary>
        private static (string Street, string HouseNo) SplitStreetAndHouseNo(string address1)
        {
            // Null, empty or blank input yields two empty strings rather than null, so the bill's
            // Address fields are never null from this path.
            if (string.IsNullOrWhiteSpace(address1))
                return (string.Empty, string.Empty);

            var trimmed = address1.Trim();

            // häufig: "Musterstrasse 1" oder "Bahnhofstrasse 55 A"
            // Wir matchen am Ende: letzter Block mit Ziffern
            var m = Regex.Match(
                trimmed,
                @"^(.*\D)\s+(\d+\w*)$",   // nicht endend mit Ziffern, dann Leerzeichen, dann Hausnummer
                RegexOptions.Compiled);

            // Traced examples: "Musterstrasse 1" gives ("Musterstrasse", "1") and "Hauptstr. 12b"
            // gives ("Hauptstr.", "12b"). "Bahnhofstrasse 55 A" does not match, because \w* stops
            // at the space, so it takes the fallback below.
            if (m.Success)
            {
                return (m.Groups[1].Value.Trim(), m.Groups[2].Value.Trim());
            }

            // Fallback: ganze Zeile ist Strasse
            return (trimmed, string.Empty);
        }

        /// <summary>
        /// Finds the order-placed customer e-mail already queued for this order and attaches the
        /// bill to it, using the queued e-mail ids that the platform writes into order notes. If
        /// such notes exist but none of the listed e-mails is still unsent for the customer's
        /// address, the order-placed notification is sent again with the bill attached. If no note
        /// or no id is found, nothing is sent at all.
        /// </summary>
        private async Task AttachToAlreadyQueuedOrderPlacedCustomerEmailAsync(
                int orderId,
                string customerEmail,
                string filePath,
                string fileName)
        {
            // 1) OrderNotes holen und diejenige finden, die die queued-ID(s) enthält:
            var notes = await _orderService.GetOrderNotesByOrderIdAsync(orderId);
            // Notes are matched on the fixed text "\"Order placed\" email (to customer)", ignoring
            // case; a note written in other wording is not found.
            var matchingNotes = notes
                .Where(n => !string.IsNullOrEmpty(n.Note) &&
                            n.Note.Contains("\"Order placed\" email (to customer)", StringComparison.OrdinalIgnoreCase))
                .ToList();

            // With no such note, the method returns without sending anything, so in that case the
            // PDF stays only on disk until cleanup removes it.
            if (!matchingNotes.Any())
            {
                // 2) keine Note -> nicht mehr submitten (Timing/neu).
                return;
            }

            // 3) IDs aus Notes extrahieren (kann mehrere sein)
            var ids = new HashSet<int>();
            // Several notes may list ids; they are merged into one set, so an id named twice is
            // loaded only once.
            foreach (var n in matchingNotes)
            {
                // Example: a note ending in "Queued email identifiers: 12, 15." gives the captured
                // text "12, 15", which is split into the ids 12 and 15.
                var match = _queuedIdRegex.Match(n.Note);
                if (!match.Success) continue;

                foreach (var part in match.Groups[1].Value
                    .Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Parts that do not parse as integers, or parse to zero or less, are dropped
                    // silently.
                    if (int.TryParse(part, out var id) && id > 0) ids.Add(id);
                }
            }

            // No usable id means no queued e-mail can be found, so the method stops without
            // resending.
            if (ids.Count == 0) return;

            // 4) Load queued emails by id & filter to only UNSENT and matching customer email
            var queuedEmails = new List<QueuedEmail>();
            foreach (var id in ids)
            {
                // An id whose e-mail was already removed from the queue is skipped.
                var qe = await _queuedEmailService.GetQueuedEmailByIdAsync(id);
                if (qe == null) continue;
                // An e-mail that was already sent can no longer take an attachment, so only unsent
                // ones are kept.
                if (qe.SentOnUtc.HasValue) continue;                 // bereits gesendet -> ignorieren
                // The recipient must equal the customer's address ignoring case; a null customer
                // address matches no e-mail with a recipient set, which sends control to the
                // resend branch.
                if (!string.Equals(qe.To, customerEmail, StringComparison.OrdinalIgnoreCase)) continue;
                queuedEmails.Add(qe);
            }

            // Reaching this point means order-placed notes with ids exist but none of them is
            // still unsent for this customer, so the notification is sent again with the PDF
            // attached, in the customer's language. If the order is gone, nothing is sent.
            if (queuedEmails.Count == 0)
            {
                // Bestätigung bereits gesendet -> erneut mit QR-Rechnung als Anhang versenden
                var order = await _orderService.GetOrderByIdAsync(orderId);
                if (order != null)
                    await _workflowMessageService.SendOrderPlacedCustomerNotificationAsync(order, order.CustomerLanguageId, filePath, fileName);
                return;
            }

            // 5) Keep neuesten (höchste Id), sonst alle löschen
            var keep = queuedEmails.OrderByDescending(q => q.Id).First();

            // attach to keep
            keep.AttachmentFilePath = filePath;
            // The unsent matching e-mail with the highest Id is kept. Example: ids 12 and 15 both
            // unsent, so 15 gets the attachment and 12 is deleted, and the customer receives one
            // confirmation.
            keep.AttachmentFileName = fileName;
            // The attachment fields only take effect once the queued e-mail is saved. The
            // deletions that follow run after this update, so a failing update leaves the
            // duplicates in place.
            await _queuedEmailService.UpdateQueuedEmailAsync(keep);

            // delete other duplicates, if ntbg
            foreach (var dup in queuedEmails.Where(q => q.Id != keep.Id))
                await _queuedEmailService.DeleteQueuedEmailAsync(dup);
        }


        /// <summary>
        /// Hides the method when the working currency is missing or is neither CHF nor EUR, or when
        /// the creditor set for that currency fails validation. This keeps checkout from offering a
        /// bill that PostProcessPaymentAsync would reject.
        /// </summary>
        public async Task<bool> HidePaymentMethodAsync(IList<ShoppingCartItem> cart)
        {
            var currency = await _workContext.GetWorkingCurrencyAsync();
            // A missing currency or code yields null, which fails the CHF/EUR test and hides the
            // method.
            var code = currency?.CurrencyCode?.Trim().ToUpperInvariant();

            if (code != "CHF" && code != "EUR")
                return true;

            if (!TryValidateCreditorFromSettings(code, out _))
                return true;

            return false;
        }


        /// <summary>
        /// Picks the creditor set for the currency and hands every field to the service's
        /// ValidateCreditor, returning its verdict and error text. Any value other than "EUR",
        /// including null, reads the CHF set, so callers must pass the normalized upper-case code.
        /// </summary>
        private bool TryValidateCreditorFromSettings(string currency, out string error)
        {
            // The error is set to empty first so it is defined even though the service sets it
            // again through its own out parameter.
            error = string.Empty;
            var settings = _SwissQrBillPaymentSettings;

            string account, name, street, houseNo, postal, town, country;

            if (currency == "EUR")
            {
                account = settings.AccountEur;
                name = settings.CreditorNameEur;
                street = settings.CreditorStreetEur;
                houseNo = settings.CreditorHouseNoEur;
                postal = settings.CreditorPostalCodeEur;
                town = settings.CreditorTownEur;
                country = settings.CreditorCountryEur;
            }
            else
            {
                account = settings.AccountChf;
                name = settings.CreditorNameChf;
                street = settings.CreditorStreetChf;
                houseNo = settings.CreditorHouseNoChf;
                postal = settings.CreditorPostalCodeChf;
                town = settings.CreditorTownChf;
                country = settings.CreditorCountryChf;
            }

            // The house number is passed along too, so whether an empty one is accepted depends on
            // the service, not on this method.
            return _swissQrService.ValidateCreditor(
                currency, account, name, street, houseNo, postal, town, country, out error);
        }


        /// <summary>
        /// The bill adds no fee, whatever the cart holds.
        /// </summary>
        public Task<decimal> GetAdditionalHandlingFeeAsync(IList<ShoppingCartItem> cart)
        {
            return Task.FromResult(decimal.Zero);
        }

        /// <summary>
        /// Returns a result with an error instead of throwing, matching SupportCapture being false.
        /// </summary>
        public Task<CapturePaymentResult> CaptureAsync(CapturePaymentRequest capturePaymentRequest)
        {
            var result = new CapturePaymentResult();
            result.Errors.Add("Capture method not supported");
            return Task.FromResult(result);
        }

        /// <summary>
        /// Refunds are reported as unsupported through the result's error list; SupportRefund and
        /// SupportPartiallyRefund are both false.
        /// </summary>
        public Task<RefundPaymentResult> RefundAsync(RefundPaymentRequest refundPaymentRequest)
        {
            var result = new RefundPaymentResult();
            result.Errors.Add("Refund method not supported");
            return Task.FromResult(result);
        }

        /// <summary>
        /// Voiding is reported as unsupported through the error list, in line with SupportVoid.
        /// </summary>
        public Task<VoidPaymentResult> VoidAsync(VoidPaymentRequest voidPaymentRequest)
        {
            var result = new VoidPaymentResult();
            result.Errors.Add("Void method not supported");
            return Task.FromResult(result);
        }

        /// <summary>
        /// Recurring orders get a failing result, consistent with RecurringPaymentType being
        /// NotSupported.
        /// </summary>
        public Task<ProcessPaymentResult> ProcessRecurringPaymentAsync(ProcessPaymentRequest processPaymentRequest)
        {
            var result = new ProcessPaymentResult();
            result.Errors.Add("Recurring payment not supported");
            return Task.FromResult(result);
        }

        /// <summary>
        /// Cancelling a recurring payment is rejected the same way as starting one.
        /// </summary>
        public Task<CancelRecurringPaymentResult> CancelRecurringPaymentAsync(CancelRecurringPaymentRequest cancelPaymentRequest)
        {
            var result = new CancelRecurringPaymentResult();
            result.Errors.Add("Recurring payment not supported");
            return Task.FromResult(result);
        }

        /// <summary>
        /// A re-post is refused during the first minute after the order was created, measured in
        /// UTC. Example: an order 30 seconds old returns false, and one 90 seconds old returns
        /// true. A null order throws.
        /// </summary>
        public Task<bool> CanRePostProcessPaymentAsync(Order order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            //for a minute after placing an order, we should not allow any repost
            if ((DateTime.UtcNow - order.CreatedOnUtc).TotalMinutes < 1)
            {
                return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Validate payment form
        /// </summary>
        /// <param name="form">The parsed form values</param>
        /// <returns>List of validating errors</returns>
        public async Task<IList<string>> ValidatePaymentFormAsync(IFormCollection form)
        {
            // The checks mirror HidePaymentMethodAsync, but return readable messages instead of a
            // bool, so a form posted while the currency or settings changed still fails visibly.
            var errors = new List<string>();

            var currency = await _workContext.GetWorkingCurrencyAsync();
            var code = currency?.CurrencyCode?.Trim().ToUpperInvariant();

            // A bad currency returns at once with one message; creditor validation is then
            // skipped, since it only knows CHF and EUR.
            if (code != "CHF" && code != "EUR")
            {
                errors.Add("Swiss QR-bill supports only CHF/EUR. Current currency: " + (code ?? "(empty)") + ".");
                return errors;
            }

            // The service's error text is folded into a single message that also names the
            // currency.
            if (!TryValidateCreditorFromSettings(code, out var err))
                errors.Add("Swiss QR-bill configuration invalid for " + code + ": " + err);

            return errors;
        }

        /// <summary>
        /// Get payment information
        /// </summary>
        /// <param name="form">The parsed form values</param>
        /// <returns>Payment info holder</returns>
        public Task<ProcessPaymentRequest> GetPaymentInfoAsync(IFormCollection form)
        {
            // The method collects no payment data, so an empty request is returned and the form is
            // ignored.
            return Task.FromResult(new ProcessPaymentRequest());
        }

        /// <summary>
        /// Gets a configuration page URL
        /// </summary>
        public override string GetConfigurationPageUrl()
        {
            // redirect to config page in admin area
            return _webHelper.GetStoreLocation() + "Admin/PaymentSwissQrBill/Configure";
        }

        /// <summary>
        /// Gets a type of a view component for displaying plugin in public store
        /// </summary>
        /// <returns>View component type</returns>
        public Type GetPublicViewComponent()
        {
            // Type of the view component that renders this method's checkout partial.
            return typeof(PaymentSwissQrBillViewComponent);
        }

        /// <summary>
        /// The name returned here must match the name given by the out-parameter overload below;
        /// both are the literal "PaymentSwissQrBill".
        /// </summary>
        public string GetPublicViewComponentName()
        {
            return "PaymentSwissQrBill";
        }

        /// <summary>
        /// Out-parameter variant that yields the same view component name as
        /// GetPublicViewComponentName.
        /// </summary>
        public void GetPublicViewComponent(out string viewComponentName) =>
            viewComponentName = "PaymentSwissQrBill";

        #region Install / Uninstall

        /// <summary>
        /// Install plugin
        /// </summary>
        public override async Task InstallAsync()
        {
            // Settings mit Standardwerten anlegen
            var settings = new SwissQrBillPaymentSettings();
            // Stores a fresh settings object with its default values, so both creditor sets start
            // out as the class defines them and checkout stays hidden until they pass validation.
            await _settingService.SaveSettingAsync(settings);

            // Lokalisierungsressourcen für Admin + Checkout + Plugin-Beschreibung
            await _localizationService.AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
            {
                ["Plugins.Payments.SwissQrBill.Fields.RedirectionTip"] = "Die QR-Rechnung (PDF) wird dir per E-Mail zugeschickt und ist als Anhang zur Bestellbestätigung enthalten.",


                    ["Plugins.Payments.SwissQrBill.Fields.AccountChf"] = "Account",
    ["Plugins.Payments.SwissQrBill.Fields.AccountChf.hint"] = "Account",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorNameChf"] = "CreditorName",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorNameChf.hint"] = "CreditorName",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorStreetChf"] = "CreditorStreet",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorStreetChf.hint"] = "CreditorStreet",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoChf"] = "CreditorHouseNo",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoChf.hint"] = "CreditorHouseNo",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeChf"] = "CreditorPostalCode",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeChf.hint"] = "CreditorPostalCode",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorTownChf"] = "CreditorTown",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorTownChf.hint"] = "CreditorTown",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorCountryChf"] = "CreditorCountry",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorCountryChf.hint"] = "CreditorCountry",
    ["Plugins.Payments.SwissQrBill.Fields.AccountEur"] = "Account",
    ["Plugins.Payments.SwissQrBill.Fields.AccountEur.hint"] = "Account",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorNameEur"] = "CreditorName",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorNameEur.hint"] = "CreditorName",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorStreetEur"] = "CreditorStreet",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorStreetEur.hint"] = "CreditorStreet",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoEur"] = "CreditorHouseNo",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoEur.hint"] = "CreditorHouseNo",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeEur"] = "CreditorPostalCode",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeEur.hint"] = "CreditorPostalCode",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorTownEur"] = "CreditorTown",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorTownEur.hint"] = "CreditorTown",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorCountryEur"] = "CreditorCountry",
    ["Plugins.Payments.SwissQrBill.Fields.CreditorCountryEur.hint"] = "CreditorCountry",

            ["Plugins.Payments.SwissQrBill.Fields.PaymentMethodDescription"] =
                    "Die QR-Rechnung enthält einen Einzahlungsschein, der mit einem QR-Code versehen ist.",
            ["Plugins.Payments.SwissQrBill.Fields.PaymentMethodDescription.hint"] =
                    "Ziel ist Information zur Erstellung und Validierung der QR-Rechnung der Schweizer Entwicklergemeinde zur Verfügung zu stellen.",
            ["Plugins.Payments.SwissQrBill.Fields.Titel"] = "Titel",
            ["Plugins.Payments.SwissQrBill.Fields.Titel.hint"] = "Titel",
            ["Plugins.Payments.SwissQrBill.Fields.ConfigurationPath"] = "ConfigurationPath",
            ["Plugins.Payments.SwissQrBill.Fields.ConfigurationPath.hint"] = "ConfigurationPath",
            ["Plugins.Payments.SwissQrBill.Fields.Live"] = "Go Live -> you need a Purchase Code (http://licensing.example)",
            ["Plugins.Payments.SwissQrBill.Fields.Live.hint"] = "Go Live -> you need a Purchase Code (http://licensing.example)",
            ["Plugins.Payments.SwissQrBill.Fields.SkipPaymentInfo"] = "Skip Payment Info",
            ["Plugins.Payments.SwissQrBill.Fields.SkipPaymentInfo.hint"] = "Skip Payment Info",
            ["Plugins.Payments.SwissQrBill.Fields.SwissQrBillDescription"] = "Test Einkauf",
            ["Plugins.Payments.SwissQrBill.Fields.SwissQrBillDescription.hint"] = "SwissQrBill description",
            ["Plugins.Payments.SwissQrBill.Fields.ShopUrl"] = "Homepage",
            ["Plugins.Payments.SwissQrBill.Fields.ShopUrl.hint"] = "Homepage",
            ["Plugins.Payments.SwissQrBill.Fields.PurchaseCode"] =
                            "Purchase Code (http://licensing.example)",
            ["Plugins.Payments.SwissQrBill.Fields.PurchaseCode.hint"] =
                            "Purchase Code (http://licensing.example)"
        });

            // The base install runs last, after the settings and locale resources are in place.
            await base.InstallAsync();
        }

        /// <summary>
        /// Uninstall plugin
        /// </summary>
        public override async Task UninstallAsync()
        {
            // Settings inkl. Must-Code-Feld löschen
            await _settingService.DeleteSettingAsync<SwissQrBillPaymentSettings>();

            // Alle Lokalisierungsressourcen des Plugins löschen
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.RedirectionTip");



    // Each resource key is deleted in its own call, so every key added in InstallAsync needs a
    // matching line in this method.
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.AccountChf");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.AccountChf.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorNameChf");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorNameChf.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorStreetChf");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorStreetChf.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoChf");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoChf.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeChf");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeChf.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorTownChf");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorTownChf.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorCountryChf");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorCountryChf.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.AccountEur");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.AccountEur.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorNameEur");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorNameEur.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorStreetEur");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorStreetEur.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoEur");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoEur.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeEur");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeEur.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorTownEur");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorTownEur.hint");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorCountryEur");
    await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.CreditorCountryEur.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Amount");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Amount.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Currency");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Currency.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Message");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Message.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.PaymentMethodDescription");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.PaymentMethodDescription.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Titel");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Titel.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.ConfigurationPath");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.ConfigurationPath.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Live");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.Live.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.SkipPaymentInfo");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.SkipPaymentInfo.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.SwissQrBillDescription");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.SwissQrBillDescription.hint");            
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.ShopUrl");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.ShopUrl.hint");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.PurchaseCode");
            await _localizationService.DeleteLocaleResourcesAsync("Plugins.Payments.SwissQrBill.Fields.PurchaseCode.hint");

            // The base uninstall runs only after the settings and all resources have been deleted.
            await base.UninstallAsync();
        }

        #endregion

        /// <summary>
        /// Gets a payment method description that will be displayed on checkout pages in the public store
        /// </summary>
        /// <returns>Payment method description</returns>
        public async Task<string> GetPaymentMethodDescriptionAsync()
        {
            // The checkout description comes from a locale resource set in InstallAsync, so it can
            // be edited in the admin without changing code.
            return await _localizationService.GetResourceAsync("Plugins.Payments.SwissQrBill.Fields.PaymentMethodDescription");
        }
        /// <summary>
        /// Gets a payment method description that will be displayed on checkout pages in the public store
        /// </summary>
        /// <returns>Payment method description</returns>
        public async Task<string> PaymentMethodDescriptionAsync()
        {
            // Reads the same resource key as GetPaymentMethodDescriptionAsync and returns the same
            // text.
            return await _localizationService.GetResourceAsync("Plugins.Payments.SwissQrBill.Fields.PaymentMethodDescription");
        }
        #region Properties

        /// <summary>
        /// Gets a value indicating whether capture is supported
        /// </summary>
        public bool SupportCapture
        {
            // Capture, refund, partial refund and void are all reported as unsupported; the
            // matching operations above return errors if they are called anyway.
            get { return false; }
        }
        /// <summary>
        /// Gets a value indicating whether partial refund is supported
        /// </summary>
        public bool SupportPartiallyRefund
        {
            get { return false; }
        }
        /// <summary>
        /// Gets a value indicating whether refund is supported
        /// </summary>
        public bool SupportRefund
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether void is supported
        /// </summary>
        public bool SupportVoid
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a recurring payment type of payment method
        /// </summary>
        public RecurringPaymentType RecurringPaymentType
        {
            // Consistent with ProcessRecurringPaymentAsync and CancelRecurringPaymentAsync, which
            // both return errors.
            get { return RecurringPaymentType.NotSupported; }
        }

        /// <summary>
        /// Gets a payment method type
        /// </summary>
        public PaymentMethodType PaymentMethodType
        {
            // The method is declared as a redirection type, and the bill is generated in
            // PostProcessPaymentAsync.
            get { return PaymentMethodType.Redirection; }
        }

        /// <summary>
        /// Gets a value indicating whether we should display a payment information page for this plugin
        /// </summary>
        public bool SkipPaymentInfo
        {
            // Read from the live settings object on every access, so an admin change applies
            // without reinstalling.
            get { return _SwissQrBillPaymentSettings.SkipPaymentInfo; }
        }

        #endregion

        /// <summary>
        /// Matches "Queued email identifier:" or "Queued email identifiers:", ignoring case, then
        /// captures a run of digits, commas and whitespace up to a final period; group 1 is the
        /// list that AttachToAlreadyQueuedOrderPlacedCustomerEmailAsync splits into ids.
        /// </summary>
        private static readonly Regex _queuedIdRegex =
          new Regex(
              @"Queued email identifier(?:s)?:\s*([0-9,\s]+)\.",
              RegexOptions.IgnoreCase | RegexOptions.Compiled);


    }
}
