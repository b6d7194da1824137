/*
 * Serves a widget plugin's admin configuration page and a storefront PDF export for one catalog
 * category. The GET Configure action loads CategoryPDFSettings for the active store scope and
 * copies them into the configuration model. It also adds per-store override flags, license status
 * and the current store URL. The POST Configure action writes the posted model back field by field
 * and clears the settings cache once. It then deletes pictures that the old settings used and that
 * neither the new settings nor the all-stores defaults still use, and re-renders through the GET
 * action. GetPdf loads one category and the settings for the current store, then passes both to
 * mrLibraryP, which produces the PDF bytes.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using System;
using System.Threading.Tasks;
using Albelio.Services.Configuration;
using Albelio.Services.Messages;
using Albelio.Services.Stores;
using Albelio.Core;
using Albelio.Web.Framework.Mvc.Filters;
using Albelio.Services.Security;
using Albelio.Services.Media;
using Albelio.Web.Framework.Controllers;
using Albelio.Services.Localization;
using System.Linq;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Albelio.Core.Caching;
using Albelio.Services.Catalog;
using Albelio.Plugin.Widgets.CategoryPDF.Services;
using Albelio.Core.Domain.Media;
using Albelio.Web.Models.Catalog;
using Albelio.Web.Factories;

namespace Albelio.Plugin.Widgets.CategoryPDF.Controllers
{
    /// <summary>
    /// With AutoValidateAntiforgeryToken on the class, every unsafe-method request (such as POST)
    /// to these actions must carry an antiforgery token, unless an action opts out as GetPdf does.
    /// </summary>
    [AutoValidateAntiforgeryToken]
    public class WidgetsCategoryPDFController : BasePluginController
    {
        private readonly ILocalizationService _localizationService;
        private readonly INotificationService _notificationService;
        private readonly IPermissionService _permissionService;
        private readonly IPictureService _pictureService;
        /// <summary>
        /// The setting service both loads and saves CategoryPDFSettings per store. The POST action
        /// also uses it to clear the settings cache once after all the saves.
        /// </summary>
        private readonly ISettingService _settingService;
        /// <summary>
        /// The store context supplies two things: the admin's active store scope for the Configure
        /// actions, and the current storefront store for GetPdf and the store URL.
        /// </summary>
        private readonly IStoreContext _storeContext;
        private readonly IEmailSender _emailSender;
        private readonly IEmailAccountService _emailAccountService;
        private readonly IWebHelper _webHelper;
        /// <summary>
        /// This cache holds picture URLs keyed by picture id and request scheme, as built in
        /// GetPictureUrl.
        /// </summary>
        private readonly IStaticCacheManager _staticCacheManager;
        private readonly ITokenizer _tokenizer;
        private readonly IMessageTokenProvider _messageTokenProvider;
        private readonly INewsLetterSubscriptionService _newsLetterSubscriptionService;
        private readonly ICampaignService _campaignService;
        private readonly ICatalogModelFactory _catalogModelFactory;
        private readonly IProductModelFactory _productModelFactory;
        /// <summary>
        /// The category service is used for the category lookup in GetPdf and is also handed to
        /// mrLibraryP.
        /// </summary>
        private readonly ICategoryService _categoryService;
        private readonly IProductService _productService;
        /// <summary>
        /// Media settings are not read here; they are only passed into the mrLibraryP constructor.
        /// </summary>
        private readonly MediaSettings _mediaSettings;
        /// <summary>
        /// The hosting environment and the HTTP context accessor are injected only so GetPdf can
        /// pass them to mrLibraryP.
        /// </summary>
        private readonly IWebHostEnvironment _env;
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// The license service is asked twice. Configure shows the result of ValidateAsync, and
        /// GetPdf uses IsLicensedAsync to choose the last argument of doPDFCategory.
        /// </summary>
        private readonly ICategoryPDFLicenseService _licenseService;

        /// <summary>
        /// Dependency injection supplies every service. The constructor only stores each one in its
        /// readonly field, with no null checks.
        /// </summary>
        public WidgetsCategoryPDFController(ILocalizationService localizationService,
            INotificationService notificationService,
            IPermissionService permissionService,
            IPictureService pictureService,
            ISettingService settingService,
            IStoreContext storeContext,
            IEmailSender emailSender,
            IEmailAccountService emailAccountService,
            IWebHelper webHelper,
            IStaticCacheManager staticCacheManager,
            ITokenizer tokenizer,
            IMessageTokenProvider messageTokenProvider,
            INewsLetterSubscriptionService newsLetterSubscriptionService,
            ICampaignService campaignService,
            ICatalogModelFactory catalogModelFactory,
            IProductModelFactory productModelFactory,
            ICategoryService categoryService,
            IProductService productService,
            MediaSettings mediaSettings,
            IWebHostEnvironment environment,
            IHttpContextAccessor httpContextAccessor,
            ICategoryPDFLicenseService licenseService)
        {
            _localizationService = localizationService;
            _notificationService = notificationService;
            _permissionService = permissionService;
            _pictureService = pictureService;
            _settingService = settingService;
            _storeContext = storeContext;
            _emailSender = emailSender;
            _emailAccountService = emailAccountService;
            _webHelper = webHelper;
            _staticCacheManager = staticCacheManager;
            _tokenizer = tokenizer;
            _messageTokenProvider = messageTokenProvider;
            _newsLetterSubscriptionService = newsLetterSubscriptionService;
            _campaignService = campaignService;
            _catalogModelFactory = catalogModelFactory;
            _productModelFactory = productModelFactory;
            _categoryService = categoryService;
            _productService = productService;
            _mediaSettings = mediaSettings;
            _env = environment;
            _httpContextAccessor = httpContextAccessor;
            _licenseService = licenseService;
        }

        /// <summary>
        /// The GET action for the admin configuration page. It also serves as the final step of the
        /// POST action, which returns its result.
        /// </summary>
        [Area("Admin")]
        public async Task<IActionResult> Configure()
        {
            // Users without the widget-management permission get the access-denied view before any
            // settings are read.
            if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageWidgets))
                return AccessDeniedView();

            //load settings for a chosen store scope
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            // Loads settings for the chosen scope. Scope 0 is the all-stores level, and a positive
            // value is a single store's id.
            var categorypdfSettings = await _settingService.LoadSettingAsync<CategoryPDFSettings>(storeScope);

            //prepare model
            var model = new Models.ConfigurationModel
            {
                LogoId = categorypdfSettings.LogoId,
                LogoPosition = categorypdfSettings.LogoPosition,
                LogoAdjustPosition = categorypdfSettings.LogoAdjustPosition,
                FooterBody1 = categorypdfSettings.FooterBody1,
                FooterBody2 = categorypdfSettings.FooterBody2,
                FooterBody3 = categorypdfSettings.FooterBody3,
                FooterBody4 = categorypdfSettings.FooterBody4,
                FooterMaxWidth = categorypdfSettings.FooterMaxWidth,
                ItemsPerPage = categorypdfSettings.ItemsPerPage,
                ItemsOnPageOne = categorypdfSettings.ItemsOnPageOne,
                TopOffsetPageOne = categorypdfSettings.TopOffsetPageOne,
                Text1 = categorypdfSettings.Text1,
                Link1 = categorypdfSettings.Link1,
                AltText1 = categorypdfSettings.AltText1,
                SideImageId = categorypdfSettings.SideImageId,
                Text2 = categorypdfSettings.Text2,
                Link2 = categorypdfSettings.Link2,
                AltText2 = categorypdfSettings.AltText2,
                PDFIconId = categorypdfSettings.PDFIconId,
                PDFIconWidth = categorypdfSettings.PDFIconWidth,
                Text3 = categorypdfSettings.Text3,
                Link3 = categorypdfSettings.Link3,
                AltText3 = categorypdfSettings.AltText3,
                Picture4Id = categorypdfSettings.Picture4Id,
                Text4 = categorypdfSettings.Text4,
                Link4 = categorypdfSettings.Link4,
                AltText4 = categorypdfSettings.AltText4,
                Picture5Id = categorypdfSettings.Picture5Id,
                Text5 = categorypdfSettings.Text5,
                Link5 = categorypdfSettings.Link5,
                AltText5 = categorypdfSettings.AltText5,
                Live = categorypdfSettings.Live,
                PurchaseCode = categorypdfSettings.PurchaseCode,
                ActiveStoreScopeConfiguration = storeScope
            };
            // Override flags are only looked up when one store is selected. At scope 0 they keep
            // the model's default values.
            if (storeScope > 0)
            {
                // Each SettingExistsAsync call reports whether this property has a value stored
                // for this particular store, rather than one inherited from the all-stores level.
                model.LogoId_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.LogoId, storeScope);
                model.LogoPosition_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.LogoPosition, storeScope);
                model.LogoAdjustPosition_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.LogoAdjustPosition, storeScope);
                model.FooterBody1_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.FooterBody1, storeScope);
                model.FooterBody2_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.FooterBody2, storeScope);
                model.FooterBody3_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.FooterBody3, storeScope);
                model.FooterBody4_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.FooterBody4, storeScope);
                model.FooterMaxWidth_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.FooterMaxWidth, storeScope);
                model.ItemsPerPage_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.ItemsPerPage, storeScope);
                model.ItemsOnPageOne_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.ItemsOnPageOne, storeScope);
                model.TopOffsetPageOne_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.TopOffsetPageOne, storeScope);
                model.Text1_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Text1, storeScope);
                model.Link1_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Link1, storeScope);
                model.AltText1_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.AltText1, storeScope);
                model.SideImageId_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.SideImageId, storeScope);
                model.Text2_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Text2, storeScope);
                model.Link2_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Link2, storeScope);
                model.AltText2_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.AltText2, storeScope);
                model.PDFIconId_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.PDFIconId, storeScope);
                model.PDFIconWidth_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.PDFIconWidth, storeScope);
                model.Text3_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Text3, storeScope);
                model.Link3_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Link3, storeScope);
                model.AltText3_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.AltText3, storeScope);
                model.Picture4Id_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Picture4Id, storeScope);
                model.Text4_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Text4, storeScope);
                model.Link4_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Link4, storeScope);
                model.AltText4_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.AltText4, storeScope);
                model.Picture5Id_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Picture5Id, storeScope);
                model.Text5_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Text5, storeScope);
                model.Link5_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Link5, storeScope);
                model.AltText5_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.AltText5, storeScope);
                model.Live_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.Live, storeScope);
                model.PurchaseCode_OverrideForStore = await _settingService.SettingExistsAsync(categorypdfSettings, x => x.PurchaseCode, storeScope);
            }
            (bool licenseIsValid, string licenseError) validateResult = await _licenseService.ValidateAsync();
            // The license tuple is split into two model fields so the view can show the validity
            // and the message separately.
            model.LicenseIsValid = validateResult.licenseIsValid;
            // A null license error becomes an empty string, so the model never carries null for
            // it.
            model.LicenseError = validateResult.licenseError ?? string.Empty;

            var store = await _storeContext.GetCurrentStoreAsync();
            // If there is no current store, or its URL is null, CurrentStoreUrl becomes an empty
            // string.
            model.CurrentStoreUrl = store?.Url ?? string.Empty;

            // The view is addressed by its full path under the plugin folder, so the lookup does
            // not depend on the controller's default view location.
            return View("~/Plugins/Widgets.CategoryPDF/Views/Configure.cshtml", model);
        }

        /// <summary>
        /// The POST action saves the form. The two ParameterBasedOnFormName filters link the form
        /// names sendcategorypdf and tocampaign to the two bool parameters.
        /// </summary>
        [Area("Admin")]
        [HttpPost, ParameterBasedOnFormName("sendcategorypdf", "bSendNL"), ParameterBasedOnFormName("tocampaign", "bTocampaign")]
        public async Task<IActionResult> Configure(Models.ConfigurationModel model,bool bSendNL, bool bToCampaign)
        {
            // The permission check is repeated because the POST is a separate endpoint. Without
            // it, anyone with a token could change the settings directly.
            if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageWidgets))
                return AccessDeniedView();

            //load settings for a chosen store scope
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            // Reloads the stored settings for the same scope. The object is needed both for the
            // old picture ids and as the target that the per-field saves read from.
            var categorypdfSettings = await _settingService.LoadSettingAsync<CategoryPDFSettings>(storeScope);

            // The old picture ids must be captured before the model values overwrite them;
            // afterwards, the cleanup below could not tell which pictures were dropped.
            var previousPictureIds = new[]
            {
                categorypdfSettings.LogoId,
                categorypdfSettings.SideImageId,
                categorypdfSettings.PDFIconId,
                categorypdfSettings.Picture4Id,
                categorypdfSettings.Picture5Id
            }.ToArray();

            //save settings
            categorypdfSettings.LogoId = model.LogoId;
            // Posted values are copied as they are, with no range or null checks here. For
            // example, an ItemsPerPage of 0 from the form is saved as 0.
            categorypdfSettings.LogoPosition = model.LogoPosition;
            categorypdfSettings.LogoAdjustPosition = model.LogoAdjustPosition;
            categorypdfSettings.FooterBody1 = model.FooterBody1;
            categorypdfSettings.FooterBody2 = model.FooterBody2;
            categorypdfSettings.FooterBody3 = model.FooterBody3;
            categorypdfSettings.FooterBody4 = model.FooterBody4;
            categorypdfSettings.FooterMaxWidth = model.FooterMaxWidth;
            categorypdfSettings.ItemsPerPage = model.ItemsPerPage;
            categorypdfSettings.ItemsOnPageOne = model.ItemsOnPageOne;
            categorypdfSettings.TopOffsetPageOne = model.TopOffsetPageOne;
            categorypdfSettings.Text1 = model.Text1;
            categorypdfSettings.Link1 = model.Link1;
            categorypdfSettings.AltText1 = model.AltText1;
            categorypdfSettings.SideImageId = model.SideImageId;
            categorypdfSettings.Text2 = model.Text2;
            categorypdfSettings.Link2 = model.Link2;
            categorypdfSettings.AltText2 = model.AltText2;
            categorypdfSettings.PDFIconId = model.PDFIconId;
            categorypdfSettings.PDFIconWidth = model.PDFIconWidth;
            categorypdfSettings.Text3 = model.Text3;
            categorypdfSettings.Link3 = model.Link3;
            categorypdfSettings.AltText3 = model.AltText3;
            categorypdfSettings.Picture4Id = model.Picture4Id;
            categorypdfSettings.Text4 = model.Text4;
            categorypdfSettings.Link4 = model.Link4;
            categorypdfSettings.AltText4 = model.AltText4;
            categorypdfSettings.Picture5Id = model.Picture5Id;
            categorypdfSettings.Text5 = model.Text5;
            categorypdfSettings.Link5 = model.Link5;
            categorypdfSettings.AltText5 = model.AltText5;
            categorypdfSettings.Live = model.Live;
            categorypdfSettings.PurchaseCode = model.PurchaseCode;


            // Calling GetPictureUrl for each newly assigned picture id fills its cache entry for
            // the current scheme, if the entry is not already there.
            var LogoUrl = GetPictureUrl(categorypdfSettings.LogoId);
            var SideImageUrl = GetPictureUrl(categorypdfSettings.SideImageId);
            var PDFIconUrl = GetPictureUrl(categorypdfSettings.PDFIconId);
            var Picture4Url = GetPictureUrl(categorypdfSettings.Picture4Id);
            var Picture5Url = GetPictureUrl(categorypdfSettings.Picture5Id);

            /* We do not clear cache after each setting update.
             * This behavior can increase performance because cached settings will not be cleared 
             * and loaded from database after each update */
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.LogoId, model.LogoId_OverrideForStore, storeScope, false);
            // Each field is saved with its own override checkbox and the current scope. The final
            // false postpones cache clearing to the single ClearCacheAsync call below.
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.LogoPosition, model.LogoPosition_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.LogoAdjustPosition, model.LogoAdjustPosition_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.FooterBody1, model.FooterBody1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.FooterBody2, model.FooterBody2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.FooterBody3, model.FooterBody3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.FooterBody4, model.FooterBody4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.FooterMaxWidth, model.FooterMaxWidth_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.ItemsPerPage, model.ItemsPerPage_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.ItemsOnPageOne, model.ItemsOnPageOne_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.TopOffsetPageOne, model.TopOffsetPageOne_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Text1, model.Text1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Link1, model.Link1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.AltText1, model.AltText1_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.SideImageId, model.SideImageId_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Text2, model.Text2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Link2, model.Link2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.AltText2, model.AltText2_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.PDFIconId, model.PDFIconId_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.PDFIconWidth, model.PDFIconWidth_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Text3, model.Text3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Link3, model.Link3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.AltText3, model.AltText3_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Picture4Id, model.Picture4Id_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Text4, model.Text4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Link4, model.Link4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.AltText4, model.AltText4_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Picture5Id, model.Picture5Id_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Text5, model.Text5_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Link5, model.Link5_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.AltText5, model.AltText5_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.Live, model.Live_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(categorypdfSettings, x => x.PurchaseCode, model.PurchaseCode_OverrideForStore, storeScope, false);


            //now clear settings cache
            await _settingService.ClearCacheAsync();

            // These are the picture ids that the just-saved settings now point to.
            var currentPictureIds = new[]
            {
                categorypdfSettings.LogoId,
                categorypdfSettings.SideImageId,
                categorypdfSettings.PDFIconId,
                categorypdfSettings.Picture4Id,
                categorypdfSettings.Picture5Id
            }.ToArray();
            // When one store is selected, the all-stores settings are loaded too, so a picture
            // still used at the default level is never deleted. At scope 0 the same object is
            // reused, so the default ids equal the current ids.
            var defaultSettings = storeScope > 0 ? await _settingService.LoadSettingAsync<CategoryPDFSettings>(0) : categorypdfSettings;
            // The default ids use the same five picture properties as the previous and current
            // lists.
            var defaultPictureIds = new[] { defaultSettings.LogoId, defaultSettings.SideImageId, defaultSettings.PDFIconId, defaultSettings.Picture4Id, defaultSettings.Picture5Id };

            // Except works as a set difference and also removes duplicates. Example: previous
            // {5,7,0,0,0}, current {6,7,0,0,0}, default {9,0,0,0,0}. Previous minus current gives
            // {5}, minus default still gives {5}, so only picture 5 is deleted. If picture 5 were
            // the default logo, nothing would be deleted.
            foreach (var pictureId in previousPictureIds.Except(currentPictureIds).Except(defaultPictureIds))
            {
                // A picture id may no longer exist in storage, so a lookup that returns null is
                // skipped instead of passed to DeletePictureAsync.
                var previousPicture = await _pictureService.GetPictureByIdAsync(pictureId);
                if (previousPicture != null)
                    await _pictureService.DeletePictureAsync(previousPicture);
            }
            
            // The success message is queued before re-rendering, so it appears on the page that
            // the GET action returns.
            _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));

            // Re-running the GET action reloads settings after the cache was cleared. The page
            // then shows the stored values, fresh override flags and the current license status,
            // not the raw posted model.
            return await Configure();
        }

        /// <summary>
        /// Returns a picture's URL through the static cache, so repeated calls for the same id and
        /// scheme reach the picture service only once until the entry expires or is removed.
        /// </summary>
        [Area("Admin")]
        protected async Task<string> GetPictureUrl(int pictureId)
        {
            // The request scheme is part of the key, so http and https pages each cache their own
            // URL for the same picture id.
            var cacheKey = _staticCacheManager
                .PrepareKeyForDefaultCache(Infrastructure.Cache.ModelCacheEventConsumer.PICTURE_URL_MODEL_KEY, pictureId, _webHelper.IsCurrentConnectionSecured() ? Uri.UriSchemeHttps : Uri.UriSchemeHttp);

            // The factory below runs only on a cache miss, and its result is stored under the key.
            return await _staticCacheManager.GetAsync(cacheKey, async () =>
            {
                // With showDefaultPicture false, a missing picture produces no placeholder URL. A
                // null result becomes an empty string, so the cached value is never null.
                var url = await _pictureService.GetPictureUrlAsync(pictureId, showDefaultPicture: false) ?? "";

                return url;
            });
        }

        /// <summary>
        /// A public POST endpoint that returns a category as a PDF file. IgnoreAntiforgeryToken
        /// exempts it from the class-level token check.
        /// </summary>
        [HttpPost]
        [IgnoreAntiforgeryToken]
        public virtual async Task<IActionResult> GetPdf(int categoryId, CatalogProductsCommand command)
        {
            // An unknown id and a soft-deleted category both end the request early.
            var category = await _categoryService.GetCategoryByIdAsync(categoryId);
            // In either case the response is an empty 200 OK, not a not-found status, so callers
            // cannot tell the two apart from a status code.
            if (category == null || category.Deleted)
                return Ok();

            // Unlike Configure, the scope here is the id of the store serving the request.
            // Storefront visitors therefore get that store's overrides, not an admin-chosen scope.
            var store = await _storeContext.GetCurrentStoreAsync();
            var storeScope = store.Id;
            var categorypdfSettings = await _settingService.LoadSettingAsync<CategoryPDFSettings>(storeScope);
            // The category model is built with the posted command, which carries the catalog
            // paging, sorting and filtering values the storefront uses. The PDF therefore starts
            // from the same product set that the command selects.
            var model = await _catalogModelFactory.PrepareCategoryModelAsync(category, command);
            // mrLibraryP is created anew for each request, with the environment, catalog, picture
            // and media dependencies it needs to render the document.
            var mrLib = new mrLibraryP(_env, _categoryService, _productService, _pictureService, _mediaSettings, _httpContextAccessor);
            // The license check runs on every PDF request, and its result only changes the last
            // argument below.
            var isLicensed = await _licenseService.IsLicensedAsync();
            // Arguments are positional, so the order must match doPDFCategory. ItemsOnPageOne and
            // TopOffsetPageOne come before ItemsPerPage here, unlike the settings order. The final
            // argument is 0 when licensed and 1 otherwise.
            var bytes = await mrLib.doPDFCategory(Request,model,
                categorypdfSettings.LogoId, categorypdfSettings.LogoPosition, categorypdfSettings.LogoAdjustPosition, 
                categorypdfSettings.FooterBody1,  categorypdfSettings.FooterBody2,
                categorypdfSettings.FooterBody3, categorypdfSettings.FooterBody4, categorypdfSettings.FooterMaxWidth,
                categorypdfSettings.ItemsOnPageOne, categorypdfSettings.TopOffsetPageOne, categorypdfSettings.ItemsPerPage, 
                categorypdfSettings.SideImageId, _localizationService, _productModelFactory, isLicensed ? 0 : 1);
            

            // The PDF is named after the category model's name. An empty name gives the file name
            // ".pdf".
            return File(bytes, Albelio.Core.MimeTypes.ApplicationPdf, model.Name + ".pdf");
        }
    }
}
