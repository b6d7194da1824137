/*
 * Turns activity entities from the activities service into view models for the public activity
 * pages. The list and homepage builders query by the visitor's working language and map each
 * entity field by field, taking the first linked picture as the card image, while the detail
 * builder loads one activity by id, refuses inactive ones and expands every linked picture through
 * GetPicture. Picture URLs are resolved through the picture service during mapping, so every model
 * built costs picture lookups.
 */
using Albelio.Core.Caching;
using Albelio.Core.Domain.Activities;
using Albelio.Core.Domain.Media;
using Albelio.Services.Activities;
using Albelio.Services.Media;
using Albelio.Services.Seo;
using Albelio.Web.Models.Activities;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;

namespace Albelio.Web.Factories
{
    public class ActivitiesModelFactory : IActivitiesModelFactory
    {
        #region Const

        private readonly IActivitiesService _activitiesService;
        private readonly IPictureService _pictureService;
        private readonly ICacheManager _cacheManager;
        private readonly IWorkContext _workContext;

        public ActivitiesModelFactory(IActivitiesService activitiesService,
            IPictureService pictureService,
            ICacheManager cacheManager,
            IWorkContext workContext)
        {
            _activitiesService = activitiesService;
            _pictureService = pictureService;
            _cacheManager = cacheManager;
            _workContext = workContext;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null, not an empty list, when the service returns null; otherwise every activity
        /// the service returns is mapped.
        /// </summary>
        public virtual IList<ActivitiesModel> GetAllActivitiesPublish()
        {
            var activities = _activitiesService.GetAllActivitiesPublish(_workContext.WorkingLanguage.Id);
            if (activities != null)
            {
                // LanguageName reads each activity's related Language entity, and ImageUrl uses
                // the first picture mapping's PictureId, or looks up id 0 when there is no
                // mapping; the projection stays lazy until ToList below runs it.
                var activitiesModels = activities.Select(x => new ActivitiesModel()
                {

                    Id = x.Id,
                    Title = x.Title,
                    Full = x.Full,
                    Short = x.Short,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    CreateDate = x.CreateDate,
                    IsActive = x.IsActive,
                    LanguageName = x.Language.Name,
                    UpdateDate = x.UpdateDate,
                    SeName = x.GetSeName(x.LanguageId),
                    ImageUrl = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.ActivitiesPicturesMapping != null && x.ActivitiesPicturesMapping.FirstOrDefault() != null ? x.ActivitiesPicturesMapping.FirstOrDefault().PictureId : 0), 0, true, null, PictureType.Entity)
                });

                return activitiesModels.ToList();

            }
            return null;

        }

        public virtual ActivitiesModel GetActivitiesPulishById(int id)
        {
            // Ids below 1 return null before any service call.
            if (id < 1) return null;

            var activities = _activitiesService.GetActivitiesById(id);
            // An activity that exists but is inactive is treated as not found and also yields
            // null.
            if (activities != null && activities.IsActive)
            {
                // Unlike the list models, the detail model carries every linked picture and leaves
                // SeName, IsActive, LanguageName and ImageUrl unset.
                var activitiesModels = new ActivitiesModel()
                {
                    Short = activities.Short,
                    Full = activities.Full,
                    CreateDate = activities.CreateDate,
                    Id = activities.Id,
                    MetaDescription = activities.MetaDescription,
                    MetaKeywords = activities.MetaKeywords,
                    MetaTitle = activities.MetaTitle,
                    Images = GetPicture(activities.ActivitiesPicturesMapping),
                    Title = activities.Title,
                    UpdateDate = activities.UpdateDate,
                };
                return activitiesModels;
            }

            return null;
        }

        /// <summary>
        /// A null mapping collection gives an empty list; otherwise one PictureModel per mapping in
        /// the collection's enumeration order, each with its own picture lookup.
        /// </summary>
        public virtual List<Models.Activities.PictureModel> GetPicture(ICollection<ActivitiesPicturesMapping> picture)
        {
            var model = new List<Models.Activities.PictureModel>();

            if (picture != null)
            {
                foreach (var item in picture)
                {
                    model.Add(new Models.Activities.PictureModel
                    {

                        PictureId = item.PictureId,
                        Url = _pictureService.GetPictureUrl(_pictureService.GetPictureById(item.PictureId), 0, true, null, PictureType.Entity)
                    });
                }
            }

            return model;
        }

        /// <summary>
        /// Fills only Title and SeName, and GetSeName is called here without a language id, unlike
        /// the other builders.
        /// </summary>
        public virtual IEnumerable<ActivitiesModel> PrepareActivitiesOverviewModels(IEnumerable<Activities> news)
        {


            var models = new List<ActivitiesModel>();
            foreach (var newsItem in news)
            {
                var newsItemModel = new ActivitiesModel
                {

                    Title = newsItem.Title,
                    SeName = newsItem.GetSeName()
                };


                models.Add(newsItemModel);
            }
            return models;
        }

        public virtual HomePageActivitiesItemsModel PrepareHomepageActivitiesModels()
        {
            // The homepage set is queried by working language and projected directly; ToList at
            // the end forces all mapping and picture lookups before the model is returned.
            var activities = _activitiesService.GetAllActivitiesHomePage(_workContext.WorkingLanguage.Id);
            return new HomePageActivitiesItemsModel

            {
                ActivitiesItems = activities

            .Select(x =>
            {
                // Same field mapping as the published list, including the first-mapping image rule
                // and the read of the related Language.
                var model = new ActivitiesModel
                {
                    Id = x.Id,
                    Title = x.Title,
                    Full = x.Full,
                    Short = x.Short,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    CreateDate = x.CreateDate,
                    IsActive = x.IsActive,
                    LanguageName = x.Language.Name,
                    UpdateDate = x.UpdateDate,
                    SeName = x.GetSeName(x.LanguageId),
                    ImageUrl = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.ActivitiesPicturesMapping != null && x.ActivitiesPicturesMapping.FirstOrDefault() != null ? x.ActivitiesPicturesMapping.FirstOrDefault().PictureId : 0), 0, true, null, PictureType.Entity)
                };

                return model;
            })
        .ToList(),
            };
        }
        #endregion
    }
}
