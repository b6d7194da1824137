/*
 * Builds the published partner list for the working language. Each partner's link, title and
 * picture id come from the partner service, and the picture service turns the picture id into an
 * image URL.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Partner;
using Albelio.Services.Media;
using Albelio.Services.Partner;
using Albelio.Web.Models.Partner;

namespace Albelio.Web.Factories
{
    public class PartnerModelFactory : IPartnerModelFactory
    {
        #region Fields

        private readonly IPartnerService _partnerService;
        private readonly IPictureService _pictureService;
        private readonly ICacheManager _cacheManager;
        private readonly IWorkContext _workContext;
        #endregion

        #region Constructors

        public PartnerModelFactory(IPartnerService partnerService,
            IPictureService pictureService,
            ICacheManager cacheManager,
            IWorkContext workContext)
        {
            this._partnerService = partnerService;
            this._pictureService = pictureService;
            this._cacheManager = cacheManager;
            this._workContext = workContext;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Never returns null: a null service result yields an empty list.
        /// </summary>
        public virtual IList<PartnerModel> GetAllPartnerPublish()
        {
            var items = this._partnerService.GetAllPartnerPublish(this._workContext.WorkingLanguage.Id);

            if(items!=null)
            {
                // Each partner costs two picture-service calls, one to load the picture and one to
                // build its URL. They run when ToList enumerates, so ten partners mean twenty
                // calls.
                var model = items.Select(x => new PartnerModel()
                {
                    LinkUrl = x.LinkUrl,
                    Title = x.Title,
                    UrlImage = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.PictureId))
                });
                return model.ToList();
            }
            else
            {
                return new List<PartnerModel>();
            }
        }
        #endregion

    }
}
