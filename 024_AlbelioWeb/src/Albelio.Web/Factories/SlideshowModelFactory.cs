/*
 * Builds slideshow view models for the current working language. It asks the slideshow service for
 * published items at one picture position, then resolves each item's picture id into an image URL
 * through the picture service. The work context supplies the language on every call, so results
 * follow whichever language is active for the request.
 */
#region Using Namespaces

using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Slideshow;
using Albelio.Services.Media;
using Albelio.Services.Events;
using Albelio.Web.Models.Slideshow;
using Albelio.Services.Slideshow;

#endregion Using Namespaces

namespace Albelio.Web.Factories
{
    public partial class SlideshowModelFactory : ISlideshowModelFactory
    {
        #region Fields
        private readonly ISlideshowService _slideshowService;
        private readonly IPictureService _pictureService;
        private readonly ICacheManager _cacheManager;
        private readonly IWorkContext _workContext;

        #endregion
        #region Constructors

        public SlideshowModelFactory(ISlideshowService slideshowService, IPictureService pictureService,
            ICacheManager cacheManager, IWorkContext workContext)
        {
            this._slideshowService = slideshowService;
            this._pictureService = pictureService;
            this._cacheManager = cacheManager;
            this._workContext = workContext;
        }

        #endregion

        public virtual IList<SlideshowModel> GetAllSlideshowPublish(int positionpicture)
        {
            // Filters by both the working language id and the requested position, so the same
            // position can yield different items per language.
            var items = _slideshowService.GetAllSlideshowPublish(_workContext.WorkingLanguage.Id, positionpicture);

            if (items != null)
            {
                // Each item costs two picture-service calls, a lookup by id and then a URL lookup,
                // so five items mean ten calls; ToList runs them once here rather than on every
                // enumeration.
                return items.Select(x => new SlideshowModel
                {
                    Title = x.Title,
                    Short = x.Short,
                    Id = x.Id,
                    PositionPicture = x.PositionPicture,
                    UrlImage = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.PictureId)),

                }).ToList();
            }
            // A null result from the service becomes an empty list, so callers can iterate without
            // a null check.
            return new List<SlideshowModel>();
        }
    }
}
