namespace Albelio.Services.Events
{
    /// <summary>
    /// Publishes events to their consumers
    /// </summary>
    public interface IEventPublisher
    {
        void Publish<T>(T eventMessage);
    }
}
