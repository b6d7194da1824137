/*
 * Renders the public category site map as a child action. PublicInfo first checks that settings
 * load for the current store scope. It then fetches a cached, fully expanded list of category
 * models keyed by language, active customer roles and store, and renders it with the plugin view.
 * PrepareCategorySimpleModels walks the tree recursively from a parent id, localizing names and,
 * when the catalog setting is on, attaching cached product counts. GetChildCategoryIds supplies
 * the descendant ids for those counts.
 */
using obrovex.Albelio.Core.Controllers;
using obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Extensions;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Infrastructure;
using Albelio.Services.Catalog;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Seo;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Models.Catalog;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Controllers
{
    public class CategoriesSiteMapPublicController : BasePluginPublicController
    {
        private readonly IStoreContext _storeContext;

        private readonly IWorkContext _workContext;

        private readonly ICacheManager _cacheManager;

        private readonly ICategoryService _categoryService;

        private readonly IProductService _productService;

        private readonly ISettingService _settingService;

        private readonly IStoreService _storeService;

        private readonly CatalogSettings _catalogSettings;

        public CategoriesSiteMapPublicController(
            ICacheManager cacheManager,
            ICategoryService categoryService,
            IProductService productService,
            ISettingService settingService,
            IStoreService storeService,
            CatalogSettings catalogSettings)
        {
            _storeContext = EngineContext.Current.Resolve<IStoreContext>();

            _workContext = EngineContext.Current.Resolve<IWorkContext>();

            _cacheManager = cacheManager;

            _categoryService = categoryService;

            _productService = productService;

            _settingService = settingService;

            _storeService = storeService;

            _catalogSettings = catalogSettings;
        }

        /// <summary>
        /// ChildActionOnly restricts this action to being invoked from a view through Html.Action
        /// or RenderAction, never by a direct request.
        /// </summary>
        [ChildActionOnly]
        public ActionResult PublicInfo(string widgetZone, object additionalData = null)
        {
            var storeId = GetActiveStoreScopeConfiguration(_storeService, _workContext);

            var settings = _settingService.LoadSetting<CategoriesSiteMapSettings>(storeId);

            if (settings == null)
            {
                // When no settings object loads, the action returns the base controller's empty
                // result and the widget outputs nothing.
                return _emptyContent;
            }

            // Only active roles go into the key, in the order the customer lists them: with active
            // roles 3 and 7 the key part is "3,7".
            var customerRoleIds = _workContext.CurrentCustomer.CustomerRoles.Where(cr => cr.Active).Select(cr => cr.Id).ToList();

            // The key starts with the same text as the pattern the category event consumer
            // removes.
            var cacheKey = string.Format("Albelio.pres.categories.sitemap.navigation-{0}-{1}-{2}", _workContext.WorkingLanguage.Id, string.Join(",", customerRoleIds), _storeContext.CurrentStore.Id);

            var localizedCategories = _cacheManager.Get(cacheKey, () =>
            {
                // Root id 0 starts at the top-level categories, and null expands every branch.
                // Level 0 with int.MaxValue sets no depth limit, and false keeps categories hidden
                // from the top menu, so the whole tree is built.
                var categories = PrepareCategorySimpleModels(0, null, 0, int.MaxValue, false).ToList();

                return categories;
            });

            var model = new CategoryNavigationModel { Categories = localizedCategories };
            
            return View("~/Plugins/obrovex.Widgets.CategoriesSiteMap/Views/CategoriesSiteMap/PublicInfo.cshtml", model);
        }

        /// <summary>
        /// Builds models for the children of rootCategoryId, going one level deeper on each
        /// recursive call. A category's subcategories are loaded only when loadSubCategoriesForIds
        /// is null or contains its id, and only while levelsToLoad exceeds level. With level 0 and
        /// levelsToLoad 1, top-level categories and their children are returned but grandchildren
        /// are not, because the nested call runs at level 1.
        /// </summary>
        [NonAction]
        protected virtual IList<CategorySimpleModel> PrepareCategorySimpleModels(int rootCategoryId, IList<int> loadSubCategoriesForIds, int level, int levelsToLoad, bool validateIncludeInTopMenu)
        {
            var categories = new List<CategorySimpleModel>();

            foreach (var category in _categoryService.GetAllCategoriesByParentCategoryId(rootCategoryId))
            {
                // When this flag is set, a category excluded from the top menu is skipped together
                // with its whole subtree.
                if (validateIncludeInTopMenu && !category.IncludeInTopMenu)
                {
                    continue;
                }

                var modelCategory = new CategorySimpleModel
                {
                    Id = category.Id,
                    Name = category.GetLocalized(x => x.Name),
                    SeName = category.GetSeName(),
                };

                if (_catalogSettings.ShowCategoryProductNumber)
                {
                    var customerRoleIds = _workContext.CurrentCustomer.CustomerRoles.Where(cr => cr.Active).Select(cr => cr.Id).ToList();

                    var cacheKey = string.Format("Albelio.pres.category.numberofproducts-{0}-{1}-{2}", string.Join(",", customerRoleIds), _storeContext.CurrentStore.Id, category.Id);

                    // Counts are cached per role set, store and category, so they do not vary by
                    // language.
                    modelCategory.NumberOfProducts = _cacheManager.Get(cacheKey, () =>
                    {
                        var categoryIds = new List<int>();
                        categoryIds.Add(category.Id);

                        // With this option on, descendant ids join the list passed to the count:
                        // category 5 with children 8 and 9 passes 5, 8 and 9.
                        if (_catalogSettings.ShowCategoryProductNumberIncludingSubcategories)
                        {
                            categoryIds.AddRange(GetChildCategoryIds(category.Id));
                        }

                        return _productService.GetCategoryProductNumber(categoryIds, _storeContext.CurrentStore.Id);
                    });
                }

                if (loadSubCategoriesForIds == null || loadSubCategoriesForIds.Any(i => i == category.Id))
                {
                    if (levelsToLoad > level)
                    {
                        var subCategories = PrepareCategorySimpleModels(category.Id, loadSubCategoriesForIds, level + 1, levelsToLoad, validateIncludeInTopMenu);

                        modelCategory.SubCategories.AddRange(subCategories);
                    }
                }

                categories.Add(modelCategory);
            }

            return categories;
        }

        /// <summary>
        /// Returns every descendant id depth-first, with each child followed by its own
        /// descendants: for 1 with children 2 (child 4) and 3, the result is [2, 4, 3]. Each
        /// recursion level is cached under its own parent id, so nested calls reuse entries built
        /// earlier.
        /// </summary>
        [NonAction]
        protected virtual List<int> GetChildCategoryIds(int parentCategoryId)
        {
            var customerRoleIds = _workContext.CurrentCustomer.CustomerRoles.Where(cr => cr.Active).Select(cr => cr.Id).ToList();

            var cacheKey = string.Format("Albelio.pres.category.childidentifiers-{0}-{1}-{2}", parentCategoryId, string.Join(",", customerRoleIds), _storeContext.CurrentStore.Id);

            return _cacheManager.Get(cacheKey, () =>
            {
                var categoriesIds = new List<int>();

                var categories = _categoryService.GetAllCategoriesByParentCategoryId(parentCategoryId);

                foreach (var category in categories)
                {
                    categoriesIds.Add(category.Id);
                    categoriesIds.AddRange(GetChildCategoryIds(category.Id));
                }

                return categoriesIds;
            });
        }
    }
}
