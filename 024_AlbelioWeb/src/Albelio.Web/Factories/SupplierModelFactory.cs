/*
 * Builds the published supplier list for the working language. Each supplier's link and title come
 * from the supplier service, and the picture service resolves the supplier's picture id into an
 * image URL.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Supplier;
using Albelio.Services.Media;
using Albelio.Services.Seo;
using Albelio.Services.Supplier;
using Albelio.Web.Models.Supplier;

namespace Albelio.Web.Factories
{
    public class SupplierModelFactory : ISupplierModelFactory
    {
        #region Fields

        private readonly ISupplierService _supplierService;
        private readonly IPictureService _pictureService;
        private readonly ICacheManager _cacheManager;
        private readonly IWorkContext _workContext;
        #endregion

        #region Constructors

        public SupplierModelFactory(ISupplierService supplierService,
            IPictureService pictureService,
            ICacheManager cacheManager,
            IWorkContext workContext)
        {
            this._supplierService = supplierService;
            this._pictureService = pictureService;
            this._cacheManager = cacheManager;
            this._workContext = workContext;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always returns a list. An empty one replaces a null service result.
        /// </summary>
        public virtual IList<SupplierModel> GetAllSupplierPublish()
        {
            var items = this._supplierService.GetAllSupplierPublish(this._workContext.WorkingLanguage.Id);

            if(items!=null)
            {
                // Two picture-service calls are made per supplier, one to load the picture and one
                // for its URL. They run during ToList below, so five suppliers mean ten calls.
                var model = items.Select(x => new SupplierModel()
                {
                    LinkUrl = x.LinkUrl,
                    Title = x.Title,
                    UrlImage = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.PictureId))
                });
                return model.ToList();
            }
            else
            {
                return new List<SupplierModel>();
            }
        }
        #endregion

    }
}
