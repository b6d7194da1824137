namespace Albelio.Core.Events
{
    /// <summary>
    /// An entity was inserted
    /// </summary>
    public class EntityInserted<T>
    {
        public EntityInserted(T entity) { Entity = entity; }

        public T Entity { get; }
    }

    /// <summary>
    /// An entity was updated
    /// </summary>
    public class EntityUpdated<T>
    {
        public EntityUpdated(T entity) { Entity = entity; }

        public T Entity { get; }
    }

    /// <summary>
    /// An entity was deleted
    /// </summary>
    public class EntityDeleted<T>
    {
        public EntityDeleted(T entity) { Entity = entity; }

        public T Entity { get; }
    }
}
