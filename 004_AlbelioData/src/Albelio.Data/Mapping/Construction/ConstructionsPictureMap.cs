/*
 * Maps the link rows between Constructions and Picture to Construction_Picture_Mapping, keyed by
 * Id.
 */
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Construction
{
    public class ConstructionsPictureMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Construction.ConstructionsPicturesMapping>
    {
        public ConstructionsPictureMap()
        {
            this.ToTable("Construction_Picture_Mapping");
            this.HasKey(pp => pp.Id);

            this.HasRequired(pp => pp.Picture).WithMany().HasForeignKey(pp => pp.PictureId);
            // ConstructionId ties each row to one Constructions record, and that record's
            // ConstructionsPicturesMapping collection holds these rows.
            this.HasRequired(pp => pp.Constructions).WithMany(p => p.ConstructionsPicturesMapping).HasForeignKey(pp => pp.ConstructionId);
        }
    }
}
