/*
 * Entity Framework mapping of the partner entity to the Partner table, keyed on Id.
 */
using Albelio.Core.Domain.Partner;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Partner
{
    public class PartnerMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Partner.Partner>
    {
        public PartnerMap()
        {
            this.ToTable("Partner");
            this.HasKey(c => c.Id);
            this.Property(c => c.LanguageId);
            // Title is the only constrained column, required and at most 250 characters; the other
            // properties are mapped with defaults.
            this.Property(c => c.Title).IsRequired().HasMaxLength(250);
            this.Property(c => c.IsActive);
            this.Property(c => c.Published);
            this.Property(c => c.CreateDate);
            this.Property(c => c.Number);
            this.Property(c => c.PictureId);
            this.Property(c => c.LinkUrl);
        }
    }
}
