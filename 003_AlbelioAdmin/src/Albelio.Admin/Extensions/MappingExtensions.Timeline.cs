/*
 * Converts timeline history entities to timeline models and back with the generic MapTo helper;
 * one ToEntity overload builds a new entity, the other fills an existing one.
 */
using Albelio.Admin.Models.Timeline;
using Albelio.Core.Domain.Timeline;

namespace Albelio.Admin.Extensions
{
    public static partial class MappingExtensions
    {
        #region Timeline

        public static TimelineModel ToModel(this TimelineHistory entity)
        {
            return entity.MapTo<TimelineHistory, TimelineModel>();
        }

        public static TimelineHistory ToEntity(this TimelineModel model)
        {
            return model.MapTo<TimelineModel, TimelineHistory>();
        }

        public static TimelineHistory ToEntity(this TimelineModel model, TimelineHistory destination)
        {
            return model.MapTo(destination);
        }

        #endregion
    }
}
