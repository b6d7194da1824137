using Albelio.Core;
using Albelio.Core.Domain.Slideshow;
using System;
using System.Collections.Generic;

namespace Albelio.Services.Slideshow
{
    /// <summary>
    /// Slideshow service interface
    /// </summary>
    public interface ISlideshowService
    {
        /// <summary>
        /// Deletes a slide
        /// </summary>
        /// <param name="item">Slide</param>
        void DeleteSlideshow(Albelio.Core.Domain.Slideshow.Slideshow item);

        /// <summary>
        /// Gets a slide
        /// </summary>
        /// <param name="id">Slide identifier</param>
        /// <returns>Slide</returns>
        Albelio.Core.Domain.Slideshow.Slideshow GetSlideshowById(int id);

        

        IPagedList<Core.Domain.Slideshow.SlideshowViewModel> GetAllSlideshow(string keywork, int languageId = 0,  int pageIndex = 0, int pageSize = Int32.MaxValue);
        IList<Core.Domain.Slideshow.SlideshowViewModel> GetAllSlideshowPublish(int languageId = 0,int positionpicture = 0);

        /// <summary>
        /// Inserts a slide
        /// </summary>
        /// <param name="model">Slide</param>
        void InsertSlideshow(Core.Domain.Slideshow.Slideshow model);

        /// <summary>
        /// Updates the slide
        /// </summary>
        /// <param name="model">Slide</param>
        void UpdateSlideshow(Core.Domain.Slideshow.Slideshow model);

       
    }
}
