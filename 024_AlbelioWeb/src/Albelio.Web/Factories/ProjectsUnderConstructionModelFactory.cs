/*
 * Turns projects under construction from their service into view models for three uses: a list for
 * the working language, a cached home page block kept per language and store, and a single active
 * project looked up by id. The list and home page models take their image URL from the first
 * picture mapping only, while the single project gets every picture through GetPicture. The
 * working language from the work context drives each service query, and the home page path also
 * uses the current store from the store context.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.ProjectsUnderConstructions;
using Albelio.Services.Helpers;
using Albelio.Services.Media;
using Albelio.Services.ProjectsUnderConstructions;
using Albelio.Services.Seo;
using Albelio.Web.Models.ProjectsUnderConstructions;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Web.Factories
{
    public class ProjectsUnderConstructionModelFactory : IProjectsUnderConstructionModelFactory
    {
        #region Fields

        private readonly IProjectsUnderConstructionService _projectsUnderConstructionService;
        private readonly IPictureService _pictureService;
        private readonly IWorkContext _workContext;
        private readonly ICacheManager _cacheManager;
        private readonly IStoreContext _storeContext;

        #endregion

        #region Constructors

        public ProjectsUnderConstructionModelFactory(
            IProjectsUnderConstructionService projectsUnderConstructionService,
            IPictureService pictureService,
            IWorkContext workContext,
            ICacheManager cacheManager,
            IStoreContext storeContext)
        {
            this._projectsUnderConstructionService = projectsUnderConstructionService;
            this._pictureService = pictureService;
            this._workContext = workContext;
            this._cacheManager = cacheManager;
            this._storeContext = storeContext;
        }

        #endregion

        #region Methods


        /// <summary>
        /// Prepare projects under construction list model
        /// </summary>
        /// <returns>Projects under construction list model</returns>
        public virtual IList<ProjectsUnderConstructionViewModel> GetAllProjectsUnderConstruction()
        {
            // The service receives the working language id, and each returned entity carries its
            // own LanguageId, which GetSeName uses below.
            var news = _projectsUnderConstructionService.GetAllProjectsUnderConstructionByListHome(_workContext.WorkingLanguage.Id);
            if (news != null)
            {
                // For ImageUrl, the picture id is the first mapping's PictureId, or 0 when the
                // mapping collection is null or empty; that id then goes through GetPictureById
                // and GetPictureUrl.
                var models = news.Select(data => new ProjectsUnderConstructionViewModel
                {
                    Short = data.Short,
                    Full = data.Full,
                    CreateDate = data.CreateDate,
                    Id = data.Id,
                    DisplayOrder = data.DisplayOrder,
                    MetaDescription = data.MetaDescription,
                    MetaKeywords = data.MetaKeywords,
                    MetaTitle = data.MetaTitle,
                    ImageUrl = _pictureService.GetPictureUrl(_pictureService.GetPictureById(data.ProjectsUnderConstructionPicturesMapping != null && data.ProjectsUnderConstructionPicturesMapping.FirstOrDefault() != null ?
                    data.ProjectsUnderConstructionPicturesMapping.FirstOrDefault().PictureId : 0)),
                    Title = data.Title,
                    SeName = data.GetSeName(data.LanguageId),
                    UpdateDate = data.UpdateDate
                });
                // ToList forces the deferred projection, so the SeName and picture lookups run
                // inside this call.
                return models.ToList();
            }
            // A null result from the service is passed on as null, so callers must check for it
            // before enumerating.
            return null;
        }
        //Prepare Homepage of projects under construction items model
        public virtual HomePagePUCItemsModel PrepareHomepageProjectsUnderConstructionModels()
        {
            //load and cache them
            string cacheKey = string.Format("Albelio.pres.news.homepage-{0}-{1}",
                _workContext.WorkingLanguage.Id,
                _storeContext.CurrentStore.Id);
            // The key built above embeds language and store ids, so language 2 and store 1 give
            // "Albelio.pres.news.homepage-2-1" and each combination has its own cached model; the
            // delegate builds that model from the service's home page query.
            var cachedModel = _cacheManager.Get(cacheKey, () =>
            {
                var homePagePUCItems = _projectsUnderConstructionService.GetAllProjectsUnderConstructionOnHomePage(_workContext.WorkingLanguage.Id,
                     _storeContext.CurrentStore.Id);
                return new HomePagePUCItemsModel
                {
                    WorkingLanguageId = _workContext.WorkingLanguage.Id,
                    ProjectsUnderConstructionsItems = homePagePUCItems.Select(x =>
                    {
                        // Besides the list fields, each home page item carries PositionContent and
                        // PositionPicture, and it uses the same first-mapping-or-0 rule for its
                        // image.
                        var ProjectsUnderConstructionsListModel = new ProjectsUnderConstructionViewModel
                        {
                            Id = x.Id,
                            Title = x.Title,
                            Full = x.Full,
                            DisplayOrder = x.DisplayOrder,
                            Short = x.Short,
                            SeName = x.GetSeName(x.LanguageId),

                            ImageUrl = _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.ProjectsUnderConstructionPicturesMapping != null && x.ProjectsUnderConstructionPicturesMapping.FirstOrDefault() != null ?
                           x.ProjectsUnderConstructionPicturesMapping.FirstOrDefault().PictureId : 0)),
                            PositionContent=x.PositionContent,
                            PositionPicture=x.PositionPicture
                        };


                        return ProjectsUnderConstructionsListModel;
                    }).ToList()
                };
            });

            // The result of Clone, cast back to HomePagePUCItemsModel, is returned instead of the
            // instance held by the cache manager.
            return (HomePagePUCItemsModel)cachedModel.Clone();
        }
        public virtual ProjectsUnderConstructionViewModel GetProjectsUnderConstructionsPulishById(int id)
        {
            // Zero or negative ids return null before any service call is made.
            if (id <= 0)
                return null;

            var result = _projectsUnderConstructionService.GetProjectsUnderConstructionById(id);
            // A missing project and one whose IsActive is false both give null.
            if (result != null && result.IsActive)
            {
                var models = new ProjectsUnderConstructionViewModel()
                {
                    Short = result.Short,
                    Full = result.Full,
                    DisplayOrder = result.DisplayOrder,
                    CreateDate = result.CreateDate,
                    Id = result.Id,
                    MetaDescription = result.MetaDescription,
                    MetaKeywords = result.MetaKeywords,
                    MetaTitle = result.MetaTitle,
                    Images = GetPicture(result.ProjectsUnderConstructionPicturesMapping),
                    Title =result.Title, 
                    UpdateDate = result.UpdateDate
                };
                // This model sets no SeName or ImageUrl; its pictures come as a full list in
                // Images.
                return models;
            }
            else return null;
        }
        /// <summary>
        /// Makes one PictureModel per mapping, in the collection's enumeration order, each holding
        /// the picture id and the URL resolved through the picture service; a null collection gives
        /// an empty list.
        /// </summary>
        public virtual List<PictureModel> GetPicture(ICollection<ProjectsUnderConstructionPicturesMapping> picture)
        {
            var listPicture = new List<PictureModel>();
            if (picture != null)
            {
                foreach (var item in picture)
                {

                    listPicture.Add(new PictureModel()
                    {
                        PictureId = item.PictureId,
                        Url = _pictureService.GetPictureUrl(_pictureService.GetPictureById(item.PictureId))
                    });
                }
            }
            return listPicture;

        }

        #endregion
    }
}
