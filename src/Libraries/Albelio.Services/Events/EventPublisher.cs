using Albelio.Core.Infrastructure;

namespace Albelio.Services.Events
{
    /// <summary>
    /// Publishes an event to every registered IConsumer of it
    /// </summary>
    public class EventPublisher : IEventPublisher
    {
        public virtual void Publish<T>(T eventMessage)
        {
            foreach (var consumer in EngineContext.Current.ResolveAll<IConsumer<T>>())
                consumer.HandleEvent(eventMessage);
        }
    }
}
