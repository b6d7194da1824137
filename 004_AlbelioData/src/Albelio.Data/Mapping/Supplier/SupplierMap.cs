/*
 * Maps Supplier onto the Supplier table with Id as the key, using the same column set as
 * CustomerWork.
 */
using Albelio.Core.Domain.Supplier;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Supplier
{
    public class SupplierMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Supplier.Supplier>
    {
        public SupplierMap()
        {
            this.ToTable("Supplier");
            this.HasKey(c => c.Id);
            this.Property(c => c.LanguageId);
            // Title is the only column given explicit rules: NOT NULL and at most 250 characters.
            this.Property(c => c.Title).IsRequired().HasMaxLength(250);
            this.Property(c => c.IsActive);
            this.Property(c => c.Published);
            this.Property(c => c.CreateDate);
            this.Property(c => c.Number);
            this.Property(c => c.PictureId);
        }
    }
}
