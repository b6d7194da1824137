/*
 * Contract with the same shape as ICollectionService, applied to projects: an int published filter
 * on the list, and items filtered by an optional project id and an optional published flag.
 */
using System.Collections.Generic;

namespace Albelio.Services.Fenmetor.Project
{
    public interface IProjectService
    {
        #region Project

        IList<Project> GetProjects(int published = 0);

        void Insert(Project project);

        int Update(Project project);

        void Delete(int id);

        Project GetById(int id);

        #endregion

        #region Project Items

        IList<ProjectItem> GetItems(int? projectId, bool? published);

        /// <summary>
        /// Looks up one project item by its system name.
        /// </summary>
        ProjectItem GetItemBySystemName(string systemname);

        ProjectItem GetItemById(int id);

        void InsertItem(ProjectItem item);

        int UpdateItem(ProjectItem item);

        void DeleteItem(int id);

        #endregion
    }
}
