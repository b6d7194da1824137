namespace Albelio.Core
{
    /// <summary>
    /// Base class for entities
    /// </summary>
    public abstract partial class BaseEntity
    {
        /// <summary>
        /// Gets or sets the entity identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The entity's own type, not the type of a proxy that EF's lazy loading makes of it
        /// </summary>
        public System.Type GetUnproxiedEntityType()
        {
            var type = GetType();
            return type.Namespace == "System.Data.Entity.DynamicProxies" ? type.BaseType : type;
        }
    }
}
