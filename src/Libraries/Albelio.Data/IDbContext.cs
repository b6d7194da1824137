using System.Data.Entity;
using Albelio.Core;

namespace Albelio.Data
{
    /// <summary>
    /// Data context
    /// </summary>
    public interface IDbContext
    {
        IDbSet<TEntity> Set<TEntity>() where TEntity : BaseEntity;

        int SaveChanges();
    }
}
