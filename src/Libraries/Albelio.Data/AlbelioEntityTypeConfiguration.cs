using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping
{
    /// <summary>
    /// Base class of the entity maps
    /// </summary>
    public abstract class AlbelioEntityTypeConfiguration<T> : EntityTypeConfiguration<T> where T : class
    {
    }
}
