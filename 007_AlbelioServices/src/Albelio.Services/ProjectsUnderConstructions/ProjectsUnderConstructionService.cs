/*
 * Reads and writes projects-under-construction records and their picture mappings through two
 * repositories. It also hands out two fixed option lists for where pictures and contents are
 * placed. Queries are built on each repository's Table and only run when ToList, FirstOrDefault or
 * the PagedList consumes them. Each write goes to the repository first and then raises the
 * matching inserted, deleted or updated event, so an exception from the repository means no event
 * is published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.ProjectsUnderConstructions;
using Albelio.Services.Events;

namespace Albelio.Services.ProjectsUnderConstructions
{
    public class ProjectsUnderConstructionService : IProjectsUnderConstructionService
    {
        private readonly IRepository<ProjectsUnderConstruction> _projectsUnderConstructionRepository;
        private readonly IRepository<ProjectsUnderConstructionPicturesMapping> _projectsUnderConstructionPictureRepository;
        private readonly IEventPublisher _eventPublisher;

        public ProjectsUnderConstructionService(IRepository<ProjectsUnderConstruction> projectsUnderConstructionRepository,
                IRepository<ProjectsUnderConstructionPicturesMapping> projectsUnderConstructionPictureRepository,
                IEventPublisher eventPublisher)
        {
            this._projectsUnderConstructionRepository = projectsUnderConstructionRepository;
            this._projectsUnderConstructionPictureRepository = projectsUnderConstructionPictureRepository;
            this._eventPublisher = eventPublisher;
        }

        public virtual IList<ProjectsUnderConstruction> GetAllProjectsUnderConstructionOnHomePage(int languageId = 0, int storeId = 0, bool showHidden = false)
        {
            // Unlike the other list methods, languageId is matched exactly here, so the default 0
            // returns only rows stored with LanguageId 0. Of the active matches, at most four with
            // the lowest DisplayOrder come back; for example, orders 1, 2, 3, 5, 8 give 1, 2, 3,
            // 5.
            var query = _projectsUnderConstructionRepository.Table.Where(c => c.IsActive && c.LanguageId == languageId).OrderBy(c => c.DisplayOrder).Take(4);

            var news = query.ToList();
            if (!showHidden)
            {
                news = news.ToList();
            }
            return news;
        }
        public virtual IPagedList<ProjectsUnderConstruction> GetAllProjectsUnderConstructions(string keywork, int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _projectsUnderConstructionRepository.Table;
            // A languageId of 0 or less applies no language filter, so all languages are listed.
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            // Matching is a case-insensitive substring test on Title; a null, empty or whitespace
            // keywork skips this filter.
            if (!String.IsNullOrWhiteSpace(keywork))
                query = query.Where(n => n.Title.ToLower().Contains(keywork.ToLower()));
            query = query.OrderBy(pt => pt.Language.Name).ThenBy(pt => pt.DisplayOrder);
            // After this step the rows come out with the newest UpdateDate first.
            query = query.OrderByDescending(n => n.UpdateDate);
            // Paging runs over the sorted query; with the default pageSize of int.MaxValue every
            // match lands on page 0.
            return new PagedList<ProjectsUnderConstruction>(query, pageIndex, pageSize);
        }

        public virtual ProjectsUnderConstruction GetProjectsUnderConstructionById(int proUCId)
        {
            // An id of 0 returns null without calling the repository.
            if (proUCId == 0)
                return null;

            return _projectsUnderConstructionRepository.GetById(proUCId);
        }
        public virtual IList<ProjectsUnderConstructionPicturesMapping> GetListPUCPictureMappingBuyPUCId(int projectUcId)
        {
            // Ties in DisplayOrder are broken by Id, so mappings with equal orders still come back
            // in a repeatable sequence.
            var query = from pp in _projectsUnderConstructionPictureRepository.Table
                        where pp.ProjectsUnderConstructionId == projectUcId
                        orderby pp.DisplayOrder, pp.Id
                        select pp;
            var allPucPictureMapping = query.ToList();

            return allPucPictureMapping;
        }
        public virtual IList<PositionPictures> GetPositionPictures()
        {
            // A new list is built on each call, so a caller changing it does not affect later
            // calls; the entries carry the Ids 1 and 2.
            List<PositionPictures> PositionPictures = new List<PositionPictures>();
            PositionPictures.Add(new PositionPictures { Id = 1, Name = "Trái" });
            PositionPictures.Add(new PositionPictures { Id = 2, Name = "Phải" });
            return PositionPictures;
        }

        public virtual IList<PositionContents> GetPositionContents()
        {
            // Built fresh per call like the picture positions, with the same two Ids, 1 and 2.
            List<PositionContents> PositionContents = new List<PositionContents>();
            PositionContents.Add(new PositionContents { Id = 1, Name = "Trái" });
            PositionContents.Add(new PositionContents { Id = 2, Name = "Phải" });
            return PositionContents;
        }

        public virtual void InsertProjectsUnderConstructions(ProjectsUnderConstruction pUC)
        {
            // The event is raised only after the repository insert returns.
            _projectsUnderConstructionRepository.Insert(pUC);

            //event notification
            _eventPublisher.EntityInserted(pUC);
        }
        public virtual void DeleteProjectsUnderConstructions(ProjectsUnderConstruction pUC)
        {
            _projectsUnderConstructionRepository.Delete(pUC);

            //event notification
            _eventPublisher.EntityDeleted(pUC);
        }
        public virtual void UpdateProjectsUnderConstructions(ProjectsUnderConstruction pUC)
        {
            if (pUC == null)
                throw new ArgumentNullException("news");

            _projectsUnderConstructionRepository.Update(pUC);

            //event notification
            _eventPublisher.EntityUpdated(pUC);
        }

        public virtual void InsertProjectsUnderConstructionsPictureMapping(ProjectsUnderConstructionPicturesMapping model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _projectsUnderConstructionPictureRepository.Insert(model);

            //event notification
            _eventPublisher.EntityInserted(model);
        }
        public virtual ProjectsUnderConstructionPicturesMapping GetProjectsUnderConstructionsPictureMappingBuyPictureId(int pictureid)
        {
            // An id of 0 returns null. Otherwise the first mapping with that PictureId is returned
            // with no ordering, so if several mappings share a picture, which one comes back is
            // not fixed.
            if (pictureid == 0)
                return null;
            return (from m in _projectsUnderConstructionPictureRepository.Table
                      where m.PictureId == pictureid
                      select m).FirstOrDefault();
        }
        public virtual void DeleteProjectsUnderConstructionsPictureMapping(ProjectsUnderConstructionPicturesMapping item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _projectsUnderConstructionPictureRepository.Delete(item);

            //event notification
            _eventPublisher.EntityDeleted(item);
        }

        public virtual IList<ProjectsUnderConstruction> GetAllProjectsUnderConstructionByListHome(int languageId = 0)
        {
            // Only active rows are kept, and languageId 0 or less keeps every language. Results
            // have no count limit and come highest DisplayOrder first, the opposite direction from
            // the home-page method.
            var query = _projectsUnderConstructionRepository.Table.Where(n => n.IsActive);
            if (languageId > 0)
                query = query.Where(n => languageId == n.LanguageId);
            query = query.OrderByDescending(n => n.DisplayOrder);
            return query.ToList();
        }
    }
}
