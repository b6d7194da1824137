/*
 * Runs the admin settings page for a product PDF widget and a storefront action that returns one
 * product as a PDF file. The GET Configure action loads the plugin settings for the active store
 * scope into a ConfigurationModel, adds per-store override flags and the license status, and
 * renders the view. The POST Configure action copies the form into the same settings object and
 * saves each property for the scope. It then deletes pictures that are no longer referenced and
 * re-renders through the GET action. GetPdf loads the settings for the current store, builds the
 * product details model and passes both to mrLibraryP, which returns the PDF bytes.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Stores;
using Albelio.Plugin.Widgets.CProductPDF.Infrastructure.Cache;
using Albelio.Plugin.Widgets.CProductPDF.Models;
using Albelio.Plugin.Widgets.CProductPDF;
using Albelio.Services.Catalog;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Messages;
using Albelio.Services.Security;
using Albelio.Web.Factories;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Mvc.Filters;
using System;
using System.Linq;
using System.Threading.Tasks;
using Albelio.Web.Models.Catalog;

namespace Albelio.Plugin.Widgets.CProductPDF.Controllers
{
	/// <summary>
	/// With this attribute every unsafe-verb request, such as the POST Configure, must carry a
	/// valid antiforgery token. GET requests such as the settings page and GetPdf are not checked.
	/// </summary>
	[AutoValidateAntiforgeryToken]
	public class WidgetsCProductPDFController : BasePluginController
	{
		#region Fields

        private readonly ILocalizationService _localizationService;
		private readonly INotificationService _notificationService;
		private readonly IPermissionService _permissionService;
		private readonly IPictureService _pictureService;
		private readonly ISettingService _settingService;
		private readonly IStoreContext _storeContext;
		private readonly IEmailSender _emailSender;
		private readonly IEmailAccountService _emailAccountService;
		private readonly IWebHelper _webHelper;
		/// <summary>
		/// Holds the cached picture URLs built by GetPictureUrl, keyed per picture id and per
		/// scheme.
		/// </summary>
		private readonly IStaticCacheManager _staticCacheManager;
		private readonly ITokenizer _tokenizer;
		private readonly IMessageTokenProvider _messageTokenProvider;
		private readonly INewsLetterSubscriptionService _newsLetterSubscriptionService;
		private readonly ICampaignService _campaignService;
        private readonly IProductModelFactory _productModelFactory;
        private readonly ICatalogModelFactory _catalogModelFactory;
        private readonly ICategoryService _categoryService;
        private readonly IProductService _productService;
        /// <summary>
        /// This field and the two below are not used by the controller itself; they are only passed
        /// through to the mrLibraryP constructor in GetPdf.
        /// </summary>
        private readonly MediaSettings _mediaSettings;
        private readonly IWebHostEnvironment _env;
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Used twice: ValidateAsync supplies the valid flag and the message shown on the settings
        /// page, and IsLicensedAsync decides the last argument passed to the PDF builder.
        /// </summary>
        private readonly Albelio.Plugin.Widgets.CProductPDF.Services.ICProductPDFLicenseService _licenseService;

        #endregion

        #region Ctor

        /// <summary>
        /// Only stores the injected services; none of them is called here, so the order of
        /// construction does not matter.
        /// </summary>
        public WidgetsCProductPDFController(ILocalizationService localizationService,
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
            IProductModelFactory productModelFactory,
            ICatalogModelFactory catalogModelFactory,
            ICategoryService categoryService,
            IProductService productService,
            MediaSettings mediaSettings,
            IWebHostEnvironment environment,
            IHttpContextAccessor httpContextAccessor,
            Albelio.Plugin.Widgets.CProductPDF.Services.ICProductPDFLicenseService licenseService)
        {
            this._localizationService = localizationService;
			this._notificationService = notificationService;
            this._permissionService = permissionService;
            this._pictureService = pictureService;
			this._settingService = settingService;
			this._storeContext = storeContext;
			this._emailSender = emailSender;
			this._emailAccountService = emailAccountService;
			this._webHelper = webHelper;
			this._staticCacheManager = staticCacheManager;
			this._tokenizer = tokenizer;
			this._messageTokenProvider = messageTokenProvider;
			this._newsLetterSubscriptionService = newsLetterSubscriptionService;
			this._campaignService = campaignService;
            this._productModelFactory = productModelFactory;
            this._catalogModelFactory = catalogModelFactory;
            this._categoryService = categoryService;
            this._productService = productService;
            this._mediaSettings = mediaSettings;
            this._env = environment;
            this._httpContextAccessor = httpContextAccessor;
            this._licenseService = licenseService;
		}

        #endregion

        #region Methods

        /// <summary>
        /// Builds the settings page from the stored values for the store scope currently chosen in
        /// the admin area. POST Configure also calls this method to re-render after saving.
        /// </summary>
        [Area(AreaNames.ADMIN)]
		public async Task<IActionResult> Configure()
		{
			// Users without the ManageWidgets permission get the access-denied view before any
			// settings are read.
			if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageWidgets))
                return AccessDeniedView();

			//load settings for a chosen store scope
			var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            // The scope id read just above decides which store's stored values are loaded; the
            // same id is written back onto the model as ActiveStoreScopeConfiguration.
            var productpdfSettings = await _settingService.LoadSettingAsync<CProductPDFSettings>(storeScope);

            // Each settings property is copied one to one. A new setting needs a line here, a line
            // in the override block, and matching lines in the POST action's copy and save blocks.
            var model = new ConfigurationModel {
                LogoId = productpdfSettings.LogoId,
                LogoPosition = productpdfSettings.LogoPosition,
                LogoAdjustPosition = productpdfSettings.LogoAdjustPosition,
                FooterBody1 = productpdfSettings.FooterBody1,
                FooterBody2 = productpdfSettings.FooterBody2,
                FooterBody3 = productpdfSettings.FooterBody3,
                FooterBody4 = productpdfSettings.FooterBody4,
				FooterMaxWidth = productpdfSettings.FooterMaxWidth,
				ItemsPerPage = productpdfSettings.ItemsPerPage,
				ItemsOnPageOne = productpdfSettings.ItemsOnPageOne,
				TopOffsetPageOne = productpdfSettings.TopOffsetPageOne,
                Text1 = productpdfSettings.Text1,
                Link1 = productpdfSettings.Link1,
                AltText1 = productpdfSettings.AltText1,
                SideImageId = productpdfSettings.SideImageId,
                Text2 = productpdfSettings.Text2,
                Link2 = productpdfSettings.Link2,
                AltText2 = productpdfSettings.AltText2,
                PDFIconId = productpdfSettings.PDFIconId,
                PDFIconWidth = productpdfSettings.PDFIconWidth,
                Text3 = productpdfSettings.Text3,
                Link3 = productpdfSettings.Link3,
                AltText3 = productpdfSettings.AltText3,
                Picture4Id = productpdfSettings.Picture4Id,
                Text4 = productpdfSettings.Text4,
                Link4 = productpdfSettings.Link4,
                AltText4 = productpdfSettings.AltText4,
                Picture5Id = productpdfSettings.Picture5Id,
                Text5 = productpdfSettings.Text5,
                Link5 = productpdfSettings.Link5,
                AltText5 = productpdfSettings.AltText5,
                Live = productpdfSettings.Live,
                PurchaseCode = productpdfSettings.PurchaseCode,
                ActiveStoreScopeConfiguration = storeScope
            };

			// Override flags are filled only for a non-zero scope; each one is true when a value
			// for that property exists for this specific store. At scope 0 the flags keep the
			// model's default values.
			if (storeScope > 0)
			{
                model.LogoId_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.LogoId, storeScope);
                 model.LogoPosition_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.LogoPosition, storeScope);
                 model.LogoAdjustPosition_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.LogoAdjustPosition, storeScope);
                model.FooterBody1_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.FooterBody1, storeScope);
                model.FooterBody2_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.FooterBody2, storeScope);
                model.FooterBody3_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.FooterBody3, storeScope);
                model.FooterBody4_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.FooterBody4, storeScope);
				model.FooterMaxWidth_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.FooterMaxWidth, storeScope);
				model.ItemsPerPage_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.ItemsPerPage, storeScope);
				model.ItemsOnPageOne_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.ItemsOnPageOne, storeScope);
				model.TopOffsetPageOne_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.TopOffsetPageOne, storeScope);
                 model.Text1_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Text1, storeScope);
                 model.Link1_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Link1, storeScope);
                 model.AltText1_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.AltText1, storeScope);
                 model.SideImageId_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.SideImageId, storeScope);
                 model.Text2_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Text2, storeScope);
                 model.Link2_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Link2, storeScope);
                 model.AltText2_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.AltText2, storeScope);
                 model.PDFIconId_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.PDFIconId, storeScope);
                 model.PDFIconWidth_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.PDFIconWidth, storeScope);
                 model.Text3_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Text3, storeScope);
                 model.Link3_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Link3, storeScope);
                 model.AltText3_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.AltText3, storeScope);
                 model.Picture4Id_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Picture4Id, storeScope);
                 model.Text4_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Text4, storeScope);
                 model.Link4_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Link4, storeScope);
                 model.AltText4_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.AltText4, storeScope);
                 model.Picture5Id_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Picture5Id, storeScope);
                 model.Text5_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Text5, storeScope);
                 model.Link5_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Link5, storeScope);
                 model.AltText5_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.AltText5, storeScope);
                 model.Live_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.Live, storeScope);
                 model.PurchaseCode_OverrideForStore = await _settingService.SettingExistsAsync(productpdfSettings, x => x.PurchaseCode, storeScope);
            }

            // The error message may be null, and it is replaced by an empty string so the view
            // always gets a string.
            var (valid, errorMessage) = await _licenseService.ValidateAsync();
            model.LicenseIsValid = valid;
            model.LicenseError = errorMessage ?? string.Empty;
            var store = await _storeContext.GetCurrentStoreAsync();
            // If there is no current store or its Url is null, the model gets an empty string
            // instead of null.
            model.CurrentStoreUrl = store?.Url ?? string.Empty;

            // The view is addressed by its full plugin path, so it is found no matter how the
            // controller is routed.
            return View("~/Plugins/Widgets.CProductPDF/Views/Configure.cshtml", model);
		}

		/// <summary>
		/// Handles the settings form submit. The two ParameterBasedOnFormName attributes bind the
		/// bool parameters from the presence of the named form fields.
		/// </summary>
		[Area(AreaNames.ADMIN)]
		[HttpPost]
		[ParameterBasedOnFormName("sendproductpdf", "bSendNL")]
        [ParameterBasedOnFormName("tocampaign", "bTocampaign")]
        public async Task<IActionResult> Configure(ConfigurationModel model, bool bSendNL, bool bToCampaign)
        {
			// The permission is checked again because this POST can be reached directly, without
			// passing through the GET action first.
			if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageWidgets))
                return AccessDeniedView();

            //load settings for a chosen store scope
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            // Loads the settings for the same active scope used by the GET page. This settings
            // object is then changed in place and saved property by property.
            var productpdfSettings = await _settingService.LoadSettingAsync<CProductPDFSettings>(storeScope);      

            // Capture previous picture ids before updating the model so we can delete pictures no
            // longer referenced by any setting.
            var previousPictureIds = new[] { productpdfSettings.LogoId, productpdfSettings.SideImageId, productpdfSettings.PDFIconId, productpdfSettings.Picture4Id, productpdfSettings.Picture5Id };

            // The settings object is overwritten with the model values. previousPictureIds was
            // already captured above, so the old picture ids are still known for the cleanup step.
            productpdfSettings.LogoId = model.LogoId;
            productpdfSettings.LogoPosition = model.LogoPosition;
            productpdfSettings.LogoAdjustPosition = model.LogoAdjustPosition;
            productpdfSettings.FooterBody1 = model.FooterBody1;
            productpdfSettings.FooterBody2 = model.FooterBody2;
            productpdfSettings.FooterBody3 = model.FooterBody3;
            productpdfSettings.FooterBody4 = model.FooterBody4;
            productpdfSettings.FooterMaxWidth = model.FooterMaxWidth;
            productpdfSettings.ItemsPerPage = model.ItemsPerPage;
            productpdfSettings.ItemsOnPageOne = model.ItemsOnPageOne;
            productpdfSettings.TopOffsetPageOne = model.TopOffsetPageOne;
            productpdfSettings.Text1 = model.Text1;
            productpdfSettings.Link1 = model.Link1;
            productpdfSettings.AltText1 = model.AltText1;
            productpdfSettings.SideImageId = model.SideImageId;
            productpdfSettings.Text2 = model.Text2;
            productpdfSettings.Link2 = model.Link2;
            productpdfSettings.AltText2 = model.AltText2;
            productpdfSettings.PDFIconId = model.PDFIconId;
            productpdfSettings.PDFIconWidth = model.PDFIconWidth;
            productpdfSettings.Text3 = model.Text3;
            productpdfSettings.Link3 = model.Link3;
            productpdfSettings.AltText3 = model.AltText3;
            productpdfSettings.Picture4Id = model.Picture4Id;
            productpdfSettings.Text4 = model.Text4;
            productpdfSettings.Link4 = model.Link4;
            productpdfSettings.AltText4 = model.AltText4;
            productpdfSettings.Picture5Id = model.Picture5Id;
            productpdfSettings.Text5 = model.Text5;
            productpdfSettings.Link5 = model.Link5;
            productpdfSettings.AltText5 = model.AltText5;
            productpdfSettings.Live = model.Live;
            productpdfSettings.PurchaseCode = model.PurchaseCode;

            var LogoUrl = GetPictureUrl(productpdfSettings.LogoId);
            var SideImageUrl = GetPictureUrl(productpdfSettings.SideImageId);
            var Picture3Url = GetPictureUrl(productpdfSettings.PDFIconId);
            var Picture4Url = GetPictureUrl(productpdfSettings.Picture4Id);
            var Picture5Url = GetPictureUrl(productpdfSettings.Picture5Id);

			// The last argument, false, is passed to every save call so the settings cache is not
			// cleared once per property. The cache is instead cleared a single time after all the
			// saves.
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.LogoId, model.LogoId_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.LogoPosition, model.LogoPosition_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.LogoAdjustPosition, model.LogoAdjustPosition_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.FooterBody1, model.FooterBody1_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.FooterBody2, model.FooterBody2_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.FooterBody3, model.FooterBody3_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.FooterBody4, model.FooterBody4_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.FooterMaxWidth, model.FooterMaxWidth_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.ItemsPerPage, model.ItemsPerPage_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.ItemsOnPageOne, model.ItemsOnPageOne_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.TopOffsetPageOne, model.TopOffsetPageOne_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Text1, model.Text1_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Link1, model.Link1_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.AltText1, model.AltText1_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.SideImageId, model.SideImageId_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Text2, model.Text2_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Link2, model.Link2_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.AltText2, model.AltText2_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.PDFIconId, model.PDFIconId_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.PDFIconWidth, model.PDFIconWidth_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Text3, model.Text3_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Link3, model.Link3_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.AltText3, model.AltText3_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Picture4Id, model.Picture4Id_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Text4, model.Text4_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Link4, model.Link4_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.AltText4, model.AltText4_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Picture5Id, model.Picture5Id_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Text5, model.Text5_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Link5, model.Link5_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.AltText5, model.AltText5_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.Live, model.Live_OverrideForStore, storeScope, false);
			await _settingService.SaveSettingOverridablePerStoreAsync(productpdfSettings, x => x.PurchaseCode, model.PurchaseCode_OverrideForStore, storeScope, false);

            //now clear settings cache
            await _settingService.ClearCacheAsync();

            // Delete pictures no longer referenced by any of the five picture-picker settings.
            var currentPictureIds = new[] { productpdfSettings.LogoId, productpdfSettings.SideImageId, productpdfSettings.PDFIconId, productpdfSettings.Picture4Id, productpdfSettings.Picture5Id };
            // With a specific store scope, the default settings at scope 0 are loaded as well, so
            // a picture still used by the defaults is not deleted. At scope 0 the object just
            // saved already is the default.
            var defaultSettings = storeScope > 0 ? await _settingService.LoadSettingAsync<CProductPDFSettings>(0) : productpdfSettings;
            var defaultPictureIds = new[] { defaultSettings.LogoId, defaultSettings.SideImageId, defaultSettings.PDFIconId, defaultSettings.Picture4Id, defaultSettings.Picture5Id };
            // Except removes duplicates as well as the excluded ids. For example, previous
            // {5,7,9,9,0} with current {5,8,9,9,0} leaves {7}. If the defaults also contain 7,
            // nothing is deleted; otherwise picture 7 is deleted once.
            foreach (var pictureId in previousPictureIds.Except(currentPictureIds).Except(defaultPictureIds))
            {
                // The null check skips any id for which GetPictureByIdAsync finds no picture, so
                // deletion is attempted only for pictures that were found.
                var previousPicture = await _pictureService.GetPictureByIdAsync(pictureId);
                if (previousPicture != null)
                    await _pictureService.DeletePictureAsync(previousPicture);
            }

			// The success message is shown after all saves and deletions. An exception thrown
			// earlier would skip it.
			_notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));

            // Calling the GET action reloads the settings from storage after the cache was
            // cleared. The page therefore shows the values as saved, including freshly read
            // override flags.
            return await Configure();
        }

        /// <summary>
        /// Returns a picture URL by id, computing it at most once per cache entry.
        /// </summary>
        [Area(AreaNames.ADMIN)]
        protected async Task<string> GetPictureUrl(int pictureId)
        {
            // The key combines PICTURE_URL_MODEL_KEY, the picture id and the current scheme. This
            // keeps the http and https forms of the same picture in separate cache entries.
            var cacheKey = _staticCacheManager.PrepareKeyForDefaultCache(ModelCacheEventConsumer.PICTURE_URL_MODEL_KEY, pictureId, _webHelper.IsCurrentConnectionSecured() ? Uri.UriSchemeHttps : Uri.UriSchemeHttp);
            return await _staticCacheManager.GetAsync(cacheKey, async () =>
            {
                // A null URL from the picture service is stored and returned as an empty string,
                // so callers never receive null from the cache.
                return await _pictureService.GetPictureUrlAsync(pictureId, 0, false) ?? "";
            });
        }

        /// <summary>
        /// Builds the PDF for product id pid. The action has no permission check, so any caller can
        /// reach it.
        /// </summary>
        public async Task<IActionResult> GetPdf(int pid)
        {
            var product = await _productService.GetProductByIdAsync(pid);
            // A missing or deleted product gives an empty 200 response rather than an error
            // status.
            if (product == null || product.Deleted)
                return Ok();

            // Settings are read for the current store's id, not the admin store scope, so the PDF
            // uses the values of the store serving the request.
            var productpdfSettings = await _settingService.LoadSettingAsync<CProductPDFSettings>((await _storeContext.GetCurrentStoreAsync()).Id);
            // The PDF content comes from the same product details model that the storefront
            // product page factory prepares.
            var model = await _productModelFactory.PrepareProductDetailsModelAsync(product);
            // A new mrLibraryP is created on every request, using the injected services, media
            // settings, host environment and HTTP context accessor.
            var mrLib = new mrLibraryP(_env, _categoryService, _productService, _pictureService, _mediaSettings, _httpContextAccessor);
            // The result sets the final argument of doPDFProduct: 0 when licensed, 1 otherwise.
            var isLicensed = await _licenseService.IsLicensedAsync();
            // The arguments are positional and their order does not follow the settings order:
            // ItemsOnPageOne and TopOffsetPageOne come before ItemsPerPage. Any change must match
            // the parameter order of doPDFProduct.
            var bytes = await mrLib.doPDFProduct(Request, model,
                productpdfSettings.LogoId, productpdfSettings.LogoPosition, productpdfSettings.LogoAdjustPosition,
                productpdfSettings.FooterBody1, productpdfSettings.FooterBody2,
                productpdfSettings.FooterBody3, productpdfSettings.FooterBody4,
                productpdfSettings.FooterMaxWidth,
                productpdfSettings.ItemsOnPageOne, productpdfSettings.TopOffsetPageOne,
                productpdfSettings.ItemsPerPage,
                productpdfSettings.SideImageId, _localizationService, isLicensed ? 0 : 1);
            // The bytes are returned with the PDF MIME type, and the download name is the product
            // model's Name with ".pdf" appended.
            return File(bytes, MimeTypes.ApplicationPdf, model.Name + ".pdf");
        }

        #endregion
    }
}
