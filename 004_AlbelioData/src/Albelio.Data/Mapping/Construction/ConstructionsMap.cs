/*
 * Maps Constructions onto the Construction table with Id as the key, using the same columns and
 * rules as the Activities mapping.
 */
using Albelio.Core.Domain.Construction;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Construction
{
    public class ConstructionsMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Construction.Constructions>
    {
        public ConstructionsMap()
        {
            this.ToTable("Construction");
            this.HasKey(c => c.Id);
            this.Property(c => c.LanguageId);
            // Title is required and capped at 250 characters; LanguageId, IsActive and the dates
            // are listed without extra rules.
            this.Property(c => c.Title).IsRequired().HasMaxLength(250);
            this.Property(ni => ni.Short).IsRequired();
            this.Property(ni => ni.Full).IsRequired();
            this.Property(c => c.IsActive);
            this.Property(c => c.CreateDate);
            this.Property(c => c.UpdateDate);
        }
    }
}
