/*
 * Reads and writes projects and their items through two repositories. Both inserts stamp
 * SubmittedDate with the local time. Both lists sort by DisplayOrder, then by newest submission
 * first. Updates load the stored entity by id, copy fields onto it and return 1, or return 0 when
 * the id is unknown. Project updates copy nearly every field, while item updates skip the fields
 * that are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;

namespace Albelio.Services.Fenmetor.Project
{
    /// <summary>
    /// The projects of "our services" and their items (looks)
    /// </summary>
    public class ProjectService : IProjectService
    {
        private readonly IRepository<Project> _projectRepository;
        private readonly IRepository<ProjectItem> _itemRepository;

        public ProjectService(IRepository<Project> projectRepository, IRepository<ProjectItem> itemRepository)
        {
            this._projectRepository = projectRepository;
            this._itemRepository = itemRepository;
        }

        #region Project

        /// <summary>
        /// Gets the projects: published &lt; 0 the unpublished ones, &gt; 0 the published ones, 0 all
        /// </summary>
        public IList<Project> GetProjects(int published = 0)
        {
            var projects = _projectRepository.TableNoTracking;
            // Projects with Published null match neither filter and appear only when published is
            // 0.
            if (published < 0)
                projects = projects.Where(c => c.Published == false);
            else if (published > 0)
                projects = projects.Where(c => c.Published == true);

            return projects.OrderBy(c => c.DisplayOrder).ThenByDescending(c => c.SubmittedDate).ToList();
        }

        public void Insert(Project project)
        {
            // Overwrites any SubmittedDate the caller set.
            project.SubmittedDate = DateTime.Now;
            _projectRepository.Insert(project);
        }

        public int Update(Project project)
        {
            // 0 when no project has this id; nothing is written.
            var _project = _projectRepository.GetById(project.Id);
            if (_project == null) return 0;

            _project.MetaDescription = project.MetaDescription;
            _project.MetaKeywords = project.MetaKeywords;
            _project.MetaTitle = project.MetaTitle;
            _project.Published = project.Published;
            _project.SystemName = project.SystemName;
            _project.DisplayOrder = project.DisplayOrder;
            _project.Name = project.Name;
            // Title is the only field kept when the new value is null. PictureId, Body and the
            // other fields are copied as given, so a null clears them.
            if (project.Title != null) _project.Title = project.Title;
            _project.Body = project.Body;
            _project.PictureId = project.PictureId;
            _project.Description = project.Description;
            _projectRepository.Update(_project);
            return 1;
        }

        public void Delete(int id)
        {
            _projectRepository.Delete(_projectRepository.GetById(id));
        }

        public Project GetById(int id)
        {
            return _projectRepository.GetById(id);
        }

        #endregion

        #region Project Items

        public IList<ProjectItem> GetItems(int? projectId, bool? published)
        {
            var items = _itemRepository.Table;
            // Each filter applies only when its argument has a value; with both null, every item
            // is listed.
            if (projectId.HasValue)
                items = items.Where(c => c.ProjectId == projectId);
            if (published.HasValue)
                items = items.Where(c => c.Published == published);

            return items.OrderBy(c => c.DisplayOrder).ThenByDescending(c => c.SubmittedDate).ToList();
        }

        public ProjectItem GetItemBySystemName(string systemname)
        {
            // First item whose SystemName matches regardless of case; null when none does.
            return _itemRepository.Table.FirstOrDefault(e => e.SystemName.Equals(systemname, StringComparison.OrdinalIgnoreCase));
        }

        public ProjectItem GetItemById(int id)
        {
            return _itemRepository.GetById(id);
        }

        public void InsertItem(ProjectItem item)
        {
            // Overwrites any SubmittedDate the caller set.
            item.SubmittedDate = DateTime.Now;
            _itemRepository.Insert(item);
        }

        public int UpdateItem(ProjectItem item)
        {
            var _item = _itemRepository.GetById(item.Id);
            if (_item == null) return 0;

            // Partial update: each null field keeps its stored value.
            if (item.MetaDescription != null) _item.MetaDescription = item.MetaDescription;
            if (item.MetaKeywords != null) _item.MetaKeywords = item.MetaKeywords;
            if (item.MetaTitle != null) _item.MetaTitle = item.MetaTitle;
            if (item.Published != null) _item.Published = item.Published;
            if (item.SystemName != null) _item.SystemName = item.SystemName;
            // DisplayOrder and PictureId are not nullable and are always written. For example, an
            // item sent with PictureId 0 stores 0.
            _item.DisplayOrder = item.DisplayOrder;
            if (item.Category != null) _item.Category = item.Category;
            if (item.Name != null) _item.Name = item.Name;
            if (item.Title != null) _item.Title = item.Title;
            if (item.Body != null) _item.Body = item.Body;
            if (item.Description != null) _item.Description = item.Description;
            _item.PictureId = item.PictureId;
            _itemRepository.Update(_item);
            return 1;
        }

        public void DeleteItem(int id)
        {
            _itemRepository.Delete(_itemRepository.GetById(id));
        }

        #endregion
    }
}
