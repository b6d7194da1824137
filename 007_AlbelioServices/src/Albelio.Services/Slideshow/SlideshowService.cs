/*
 * Manages slides through one repository and publishes an entity event after each insert, update or
 * delete, once the repository call has returned. The admin list filters by language and a
 * case-insensitive title keyword, orders by Number from highest to lowest, and projects each slide
 * into a view model before paging. The public list keeps active, published slides for one
 * PositionPicture value, ordered by Number from lowest to highest. It applies the language filter
 * only when that position is not 1, 2 or 3.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Slideshow;
using Albelio.Services.Events;
using System.Collections.Generic;
using Albelio.Core.Domain.Stores;

namespace Albelio.Services.Slideshow
{
    public class SlideshowService : ISlideshowService
    {

        #region Fields

        /// <summary>
        /// The single source of slide data for every read and write here.
        /// </summary>
        private readonly IRepository<Core.Domain.Slideshow.Slideshow> _slideshowRepository;

        private readonly IEventPublisher _eventPublisher;

        #endregion

        #region Ctor


        public SlideshowService(IRepository<Core.Domain.Slideshow.Slideshow> slideshowRepository,

            IEventPublisher eventPublisher)
        {
            _slideshowRepository = slideshowRepository;

            _eventPublisher = eventPublisher;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Deletes a slide
        /// </summary>
        /// <param name="item">Slide</param>
        public virtual void DeleteSlideshow(Core.Domain.Slideshow.Slideshow item)
        {

            // A null slide stops the call before any delete or event.
            if (item == null)
                throw new ArgumentNullException("item");

            _slideshowRepository.Delete(item);

            _eventPublisher.EntityDeleted(item);
        }


        /// <summary>
        /// Gets a slide
        /// </summary>
        /// <param name="id">Slide identifier</param>
        /// <returns>Slide</returns>
        public virtual Core.Domain.Slideshow.Slideshow GetSlideshowById(int id)
        {
            // Id 0 returns null without a lookup; any other value is passed to GetById.
            if (id == 0)
                return null;
            return _slideshowRepository.GetById(id);
        }


        public virtual IPagedList<Core.Domain.Slideshow.SlideshowViewModel> GetAllSlideshow(string keywork, int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _slideshowRepository.Table;

            // filter localisze
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);


            // filter by keywork
            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));

            // Order by
            query = query.OrderByDescending(n => n.Number);

            // Select
            var resultModel = query.Select(t => new SlideshowViewModel
            {
                CreateDate = t.CreateDate,
                Id = t.Id,
                IsActive = t.IsActive,
                LanguageId = t.LanguageId,
                Number = t.Number,
                Short = t.Short,
                PictureId = t.PictureId,
                Published = t.Published,
                PositionPicture = t.PositionPicture,
                Title = t.Title,
                Language = t.Language,
            });

            // Because the projection happens before paging, each page holds SlideshowViewModel
            // objects rather than slide entities.
            return new PagedList<SlideshowViewModel>(resultModel, pageIndex, pageSize);
        }

        public virtual IList<Core.Domain.Slideshow.SlideshowViewModel> GetAllSlideshowPublish(int languageId = 0,int positionpicture =0)
        {
            // Both flags must be true, so inactive or unpublished slides never reach the public
            // list.
            var query = _slideshowRepository.Table.Where(x=>x.IsActive && x.Published);
            if (positionpicture == 2)
            {
                // Position 2 is cut down to the two slides with the lowest Number before the later
                // filters run.
                query = query.Where(x => x.PositionPicture == positionpicture).OrderBy(x => x.Number).Take(2);
            }
            // filter localisze
            if (positionpicture != 1 && positionpicture != 2 && positionpicture != 3)
            {
                // For position 0, say, with languageId 3, only language-3 slides remain; for
                // positions 1, 2 and 3, slides of every language stay.
                if (languageId > 0)
                    query = query.Where(n => languageId == n.LanguageId);
            }
            // Every path ends with this position filter, so the result holds only slides whose
            // PositionPicture equals the argument.
            query = query.Where(n => positionpicture == n.PositionPicture);

            // Order by
            query = query.OrderBy(n => n.Number);

            // Select
            var resultModel = query.Select(t => new SlideshowViewModel
            {
                CreateDate = t.CreateDate,
                Id = t.Id,
                IsActive = t.IsActive,
                LanguageId = t.LanguageId,
                Number = t.Number,
                Short = t.Short,
                PositionPicture = t.PositionPicture,
                PictureId = t.PictureId,
                Published = t.Published,
                Title = t.Title,
                Language = t.Language,
            });

            // ToList runs the whole query and returns the projected view models.
            return resultModel.ToList();
        }

        public virtual void InsertSlideshow(Core.Domain.Slideshow.Slideshow model)
        {
            // A null slide is rejected before the repository is touched, so no insert or event
            // follows.
            if (model == null)
                throw new ArgumentNullException("model");

            _slideshowRepository.Insert(model);

            //event notification
            _eventPublisher.EntityInserted(model);
        }

        public virtual void UpdateSlideshow(Core.Domain.Slideshow.Slideshow model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            // If Update throws, the updated event below is not published.
            _slideshowRepository.Update(model);

            //event notification
            _eventPublisher.EntityUpdated(model);

        }

        #endregion
    }
}
