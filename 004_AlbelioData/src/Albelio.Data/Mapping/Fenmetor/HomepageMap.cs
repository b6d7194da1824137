/*
 * Maps Homepage entities to the Homepage table, keyed by Id; the link to its items is configured
 * in HomepageItemMap.
 */
using Albelio.Core.Domain.Fenmetor;

namespace Albelio.Data.Mapping.Fenmetor
{
    public class HomepageMap : AlbelioEntityTypeConfiguration<Homepage>
    {
        public HomepageMap()
        {
            this.ToTable("Homepage");
            this.HasKey(bp => bp.Id);
        }
    }
}
