namespace Albelio.Services.Events
{
    /// <summary>
    /// Handles an event
    /// </summary>
    public interface IConsumer<T>
    {
        void HandleEvent(T eventMessage);
    }
}
