/*
 * Wraps an entity in an inserted, updated or deleted event object and publishes it, so consumers
 * subscribe to one event kind for one entity type.
 */
using Albelio.Core;
using Albelio.Core.Events;

namespace Albelio.Services.Events
{
    public static class EventPublisherExtensions
    {
        /// <summary>
        /// T is the type known at the call site, so the event reaches consumers registered for that
        /// exact entity type.
        /// </summary>
        public static void EntityInserted<T>(this IEventPublisher eventPublisher, T entity) where T : BaseEntity
        {
            eventPublisher.Publish(new EntityInserted<T>(entity));
        }

        public static void EntityUpdated<T>(this IEventPublisher eventPublisher, T entity) where T : BaseEntity
        {
            eventPublisher.Publish(new EntityUpdated<T>(entity));
        }

        public static void EntityDeleted<T>(this IEventPublisher eventPublisher, T entity) where T : BaseEntity
        {
            eventPublisher.Publish(new EntityDeleted<T>(entity));
        }
    }
}
