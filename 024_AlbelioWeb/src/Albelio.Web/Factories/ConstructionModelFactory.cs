/*
 * Turns construction records from the construction service into view models for a homepage block,
 * a published list and a single detail page. The list lookups are scoped by the working language
 * from the work context, and the homepage query is also scoped by the current store. Picture data
 * is resolved through the picture service: list items get one URL taken from their first picture
 * mapping, while the detail model gets every mapped picture through GetPicture.
 * GetAllConstructionPublish returns null when the service gives back null, so its callers must
 * check for null.
 */
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Services.Media;
using Albelio.Services.Construction;
using Albelio.Services.Seo;
using Albelio.Web.Models.Construction;

namespace Albelio.Web.Factories
{
    public class ConstructionModelFactory : IConstructionModelFactory
    {
        #region Field
        private readonly IConstructionService _constructionService;
        private readonly IPictureService _pictureService;
        private readonly IWorkContext _workContext;
        private readonly ICacheManager _cacheManager;
        private readonly IStoreContext _storeContext;
        #endregion

        #region Ctor
        public ConstructionModelFactory(IConstructionService constructionService , 
            IPictureService pictureService , 
            IWorkContext workContext , 
            ICacheManager cacheManager , 
            IStoreContext storeContext)
        {
            _constructionService = constructionService;
            _pictureService = pictureService;
            _workContext = workContext;
            _cacheManager = cacheManager;
            _storeContext = storeContext;
        }
        #endregion

        /// <summary>
        /// The language id used for the query is also copied onto the model as WorkingLanguageId,
        /// next to the built items.
        /// </summary>
        public virtual HomePageConstructionItemsModel PrepareHomepageConstructionsModels()
        {
            // Unlike the other lookups in this class, this query also passes the current store id,
            // together with a fixed false flag.
            IList<Albelio.Core.Domain.Construction.Constructions> items = this._constructionService.GetAllConstructionsOnHomePage(this._workContext.WorkingLanguage.Id, _storeContext.CurrentStore.Id, false);
            return new HomePageConstructionItemsModel
            {
                WorkingLanguageId = this._workContext.WorkingLanguage.Id,
                ConstructionsItems = items.Select(x =>
                {

                    // ImageUrl uses only the first picture mapping. For example, mappings with
                    // picture ids 17 and 22 give the URL of picture 17. When the mapping
                    // collection is null or empty, picture id 0 is requested instead. SeName is
                    // built for the item's own LanguageId rather than the working language.
                    ConstructionViewModel model = new ConstructionViewModel()
                    {
                        Id = x.Id,
                        Title = x.Title,
                        Full = x.Full,
                        Short = x.Short,
                        SeName = x.GetSeName(x.LanguageId, true, false),
                        ImageUrl = _pictureService.GetPictureUrl(_pictureService.GetPictureById((x!=null && x.ConstructionsPicturesMapping != null && x.ConstructionsPicturesMapping.FirstOrDefault() != null) ? x.ConstructionsPicturesMapping.FirstOrDefault().PictureId : 0)),
                        PositionContent = x.PositionContent,
                        PositionPicture = x.PositionPicture,
                        DisplayOrder = x.DisplayOrder
                    };
                    return model;
                }).ToList()
            };
        }

        /// <summary>
        /// Ids below 1, such as 0 or -5, return null without calling the service. Null is also
        /// returned when no record has that id. The record is fetched by id alone, with no language
        /// argument.
        /// </summary>
        public virtual ConstructionViewModel GetConstructionsPulishById(int id)
        {
            if (id < 1)
                return null;

            var item = this._constructionService.GetConstructionsById(id);

            if (item != null)
            {
                // Images carries every mapped picture, whereas the list views keep only the first
                // one as ImageUrl.
                var model = new ConstructionViewModel()
                {
                    Short = item.Short,
                    Full = item.Full,
                    CreateDate = item.CreateDate,
                    Id = item.Id,
                    Images = GetPicture(item.ConstructionsPicturesMapping),
                    Title = item.Title,
                    MetaDescription = item.MetaDescription,
                    MetaKeywords = item.MetaKeywords,
                    MetaTitle = item.MetaTitle,
                    UpdateDate = item.UpdateDate,
                };
                return model;
            }
            else
                return null;
        }

        /// <summary>
        /// Maps each picture mapping to its id and resolved URL, keeping the collection's order. A
        /// null collection yields an empty list, never null. Each picture costs two picture-service
        /// calls: one to load it by id and one to build its URL.
        /// </summary>
        public virtual List<PictureModel> GetPicture(ICollection<Albelio.Core.Domain.Construction.ConstructionsPicturesMapping> picture)
        {
            List<PictureModel> ListReturn = new List<PictureModel>();
            if (picture != null)
            {
                foreach (var item in picture)
                {
                    ListReturn.Add(new PictureModel { PictureId = item.PictureId, Url = _pictureService.GetPictureUrl(_pictureService.GetPictureById(item.PictureId)) });
                }
            }
            return ListReturn;
        }

        /// <summary>
        /// Returns null, not an empty list, when the service result is null. A non-null result is
        /// projected with the same first-picture rule as the homepage items, and it also carries
        /// the active flag, language name and dates.
        /// </summary>
        public virtual IList<ConstructionViewModel> GetAllConstructionPublish()
        {
            var items = this._constructionService.GetAllProjectCompletedPublish(this._workContext.WorkingLanguage.Id);

            if (items != null)
            {
                // LanguageName reads x.Language.Name, so each returned record needs a non-null
                // Language or the projection throws while ToList runs.
                var model = items.Select(x => new ConstructionViewModel()
                {
                    Id = x.Id,
                    Title = x.Title,
                    Full = x.Full,
                    Short = x.Short,
                    CreateDate = x.CreateDate,
                    IsActive = x.IsActive,
                    MetaDescription = x.MetaDescription,
                    MetaKeywords = x.MetaKeywords,
                    MetaTitle = x.MetaTitle,
                    LanguageName = x.Language.Name,
                    UpdateDate = x.UpdateDate,
                    SeName = x.GetSeName(x.LanguageId, true, false),
                    ImageUrl = _pictureService.GetPictureUrl(_pictureService.GetPictureById((x != null && x.ConstructionsPicturesMapping != null && x.ConstructionsPicturesMapping.FirstOrDefault() != null)? x.ConstructionsPicturesMapping.FirstOrDefault().PictureId:0))
                });
                // The picture lookups and SeName calls for all items happen here, when ToList
                // enumerates the deferred Select.
                return model.ToList();
            }
            else
            {
                return null;
            }
        }
    }
}
