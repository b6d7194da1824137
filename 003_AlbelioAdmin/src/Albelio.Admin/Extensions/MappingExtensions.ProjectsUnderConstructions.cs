/*
 * Converts between the ProjectsUnderConstruction entity and the admin
 * ProjectsUnderConstructionAdModel. Unlike the Activities and Works mappings, ToModel sets no
 * SeName of its own and returns what MapTo gives. ToEntity creates a new entity, or maps the model
 * onto an existing destination entity.
 */
using Albelio.Admin.Models.ProjectsUnderConstructions;
using Albelio.Core.Domain.ProjectsUnderConstructions;

namespace Albelio.Admin.Extensions
{
    public static partial class MappingExtensions
    {
        #region Projects under construction

        public static ProjectsUnderConstructionAdModel ToModel(this ProjectsUnderConstruction entity)
        {
            return entity.MapTo<ProjectsUnderConstruction, ProjectsUnderConstructionAdModel>();
        }

        public static ProjectsUnderConstruction ToEntity(this ProjectsUnderConstructionAdModel model)
        {
            return model.MapTo<ProjectsUnderConstructionAdModel, ProjectsUnderConstruction>();
        }

        public static ProjectsUnderConstruction ToEntity(this ProjectsUnderConstructionAdModel model, ProjectsUnderConstruction destination)
        {
            return model.MapTo(destination);
        }

        #endregion
    }
}
