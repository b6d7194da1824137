/*
 * Declares slideshow storage: id lookup, insert, update and delete on the fully qualified entity,
 * and paged keyword and published listings that return view models.
 */
using Albelio.Core.Domain.Slideshow;
using Albelio.Core;
using System.Collections.Generic;

namespace Albelio.Services.Slideshow
{
    public partial interface ISlideshowService
    {
        void DeleteSlideshow(Core.Domain.Slideshow.Slideshow item);
        Core.Domain.Slideshow.Slideshow GetSlideshowById(int id);
        IPagedList<SlideshowViewModel> GetAllSlideshow(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        void InsertSlideshow(Core.Domain.Slideshow.Slideshow model);

        void UpdateSlideshow(Core.Domain.Slideshow.Slideshow model);
        /// <summary>
        /// The published listing also takes a positionpicture argument, which defaults to 0.
        /// </summary>
        IList<SlideshowViewModel> GetAllSlideshowPublish(int languageId = 0, int positionpicture = 0);
    }
}
