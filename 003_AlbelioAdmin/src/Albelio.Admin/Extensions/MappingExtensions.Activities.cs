/*
 * Converts between the Activities domain entity and the admin ActivitiesModel in both directions.
 * ToModel maps the entity, then sets SeName from GetSeName for the entity's own LanguageId.
 * ToEntity either builds a new entity or maps onto a destination passed in.
 */
using Albelio.Admin.Models.Activities;
using Albelio.Services.Seo;

namespace Albelio.Admin.Extensions
{
    public static partial class MappingExtensions
    {
        #region Activities

        public static ActivitiesModel ToModel(this Core.Domain.Activities.Activities entity)
        {
            var model = entity.MapTo<Core.Domain.Activities.Activities, ActivitiesModel>();
            // Set after mapping, so this value replaces whatever the mapping put in SeName.
            model.SeName = entity.GetSeName(entity.LanguageId);
            return model;
        }

        public static Core.Domain.Activities.Activities ToEntity(this ActivitiesModel model)
        {
            return model.MapTo<ActivitiesModel, Core.Domain.Activities.Activities>();
        }

        public static Core.Domain.Activities.Activities ToEntity(this ActivitiesModel model, Core.Domain.Activities.Activities destination)
        {
            return model.MapTo(destination);
        }

        #endregion
    }
}
