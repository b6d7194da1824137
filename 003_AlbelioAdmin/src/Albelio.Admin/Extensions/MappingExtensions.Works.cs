/*
 * Converts between the Works entity and the admin WorksModel. ToModel maps the entity and then
 * sets SeName from GetSeName for the entity's LanguageId. ToEntity either creates a new entity or
 * maps the model onto the destination passed in.
 */
using Albelio.Admin.Models.Works;
using Albelio.Services.Seo;

namespace Albelio.Admin.Extensions
{
    public static partial class MappingExtensions
    {
        #region Works

        public static WorksModel ToModel(this Core.Domain.Works.Works entity)
        {
            var model = entity.MapTo<Core.Domain.Works.Works, WorksModel>();
            model.SeName = entity.GetSeName(entity.LanguageId);
            return model;
        }

        public static Core.Domain.Works.Works ToEntity(this WorksModel model)
        {
            return model.MapTo<WorksModel, Core.Domain.Works.Works>();
        }

        public static Core.Domain.Works.Works ToEntity(this WorksModel model, Core.Domain.Works.Works destination)
        {
            return model.MapTo(destination);
        }

        #endregion
    }
}
