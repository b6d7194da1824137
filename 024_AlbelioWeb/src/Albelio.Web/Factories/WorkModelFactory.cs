/*
 * Maps work entities from the works service into view models. The published list is queried by the
 * visitor's working language and gives each work its first linked picture as ImageUrl, while the
 * by-id builder accepts only active works and expands all linked pictures through GetPicture.
 * Picture URLs are resolved during mapping, so each model built triggers picture service calls.
 */
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Works;
using Albelio.Services.Media;
using Albelio.Services.Works;
using Albelio.Web.Models.Works;
using System.Collections.Generic;
using System.Linq;
using Albelio.Services.Seo;
using Albelio.Core;
namespace Albelio.Web.Factories
{
    public class WorkModelFactory : IWorkModelFactory
    {
        #region Const

        private readonly IWorksService _worksService;
        private readonly IPictureService _pictureService;
        private readonly ICacheManager _cacheManager;
        private readonly IWorkContext _workContext;

        public WorkModelFactory(IWorksService worksService,
            IPictureService pictureService,
            ICacheManager cacheManager,
            IWorkContext workContext)
        {
            _worksService = worksService;
            _pictureService = pictureService;
            _cacheManager = cacheManager;
            _workContext = workContext;
        }

        #endregion

        #region Methods


        /// <summary>
        /// Returns null, not an empty list, when the service returns null.
        /// </summary>
        public virtual IList<WorksModel> GetAllWorksPublish()
        {
            var works = _worksService.GetAllWorksPublish(_workContext.WorkingLanguage.Id);
            if (works != null)
            {
                // LanguageName reads each work's related Language, and ImageUrl uses the first
                // picture mapping's PictureId, or looks up id 0 when a work has no mappings; the
                // projection is lazy until ToList below.
                var productModels = works.Select(x => new WorksModel()
                {

                    Id = x.Id,
                    Title = x.Title,
                    Client = x.Client,
                    CreateDate = x.CreateDate,
                    IsActive = x.IsActive,
                    Full = x.Full,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    LanguageName = x.Language.Name,
                    UpdateDate = x.UpdateDate,
                    SeName = x.GetSeName(x.LanguageId),
                    ImageUrl = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.WorksPicturesMapping != null && x.WorksPicturesMapping.FirstOrDefault() != null ? x.WorksPicturesMapping.FirstOrDefault().PictureId : 0), 0, true, null, PictureType.Entity)
                });

                return productModels.ToList();
            }
            return null;
        }

        /// <summary>
        /// Ids below 1 return null without a service call, and a work that exists but is inactive
        /// also returns null.
        /// </summary>
        public virtual WorksModel GetWordPulishById(int id)
        {
            if (id < 1) return null;

            var works = _worksService.GetWorkById(id);
            if (works != null && works.IsActive)
            {
                // The detail model carries every linked picture and, unlike the activities detail
                // model, sets SeName from the work's own language; IsActive, LanguageName and
                // ImageUrl stay unset.
                return new WorksModel()
                {

                    Client = works.Client,
                    CreateDate = works.CreateDate,
                    Id = works.Id,
                    Full = works.Full,
                    MetaDescription = works.MetaDescription,
                    MetaKeywords = works.MetaKeywords,
                    MetaTitle = works.MetaTitle,
                    Images = GetPicture(works.WorksPicturesMapping),
                    Title = works.Title,
                    SeName= works.GetSeName(works.LanguageId),
                    UpdateDate = works.UpdateDate,
                };
            }

            return null;
        }

        /// <summary>
        /// A null collection yields an empty list; otherwise one PictureModel per mapping in
        /// enumeration order, each resolved by its own picture lookup.
        /// </summary>
        public virtual List<Models.Works.PictureModel> GetPicture(ICollection<WorksPicturesMapping> picture)
        {
            var model = new List<Models.Works.PictureModel>();

            if (picture != null)
            {
                foreach (var item in picture)
                {
                    model.Add(new Models.Works.PictureModel
                    {

                        PictureId = item.PictureId,
                        Url = _pictureService.GetPictureUrl(_pictureService.GetPictureById(item.PictureId), 0, true, null, PictureType.Entity)
                    });
                }
            }

            return model;
        }

        /// <summary>
        /// Overview models carry only Title and SeName, and GetSeName is called without a language
        /// id here.
        /// </summary>
        public virtual IEnumerable<WorksModel> PrepareWorkOverviewModels(IEnumerable<Works> news)
        {
            var models = new List<WorksModel>();
            foreach (var newsItem in news)
            {
                var newsItemModel = new WorksModel
                {
                  
                    Title = newsItem.Title ,
                    SeName = newsItem.GetSeName()
                };


                models.Add(newsItemModel);
            }
            return models;
        }

        #endregion
    }
}
