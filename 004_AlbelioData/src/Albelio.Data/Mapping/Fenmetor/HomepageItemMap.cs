/*
 * Maps HomepageItem entities to the HomepageItem table, keyed by Id, and requires each item to
 * belong to exactly one Homepage through its HomepageId foreign key.
 */
using Albelio.Core.Domain.Fenmetor;

namespace Albelio.Data.Mapping.Fenmetor
{
    public class HomepageItemMap : AlbelioEntityTypeConfiguration<HomepageItem>
    {
        public HomepageItemMap()
        {
            this.ToTable("HomepageItem");
            this.HasKey(bp => bp.Id);
            
            // Relation to Homepage
            this.HasRequired(x => x.Homepage).WithMany(bp => bp.HomepageItems).HasForeignKey(bc => bc.HomepageId);
        }
    }
}
