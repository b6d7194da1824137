/*
 * Maps the link rows between a Works record and a Picture to Works_Pictures_Mapping, keyed by Id.
 */
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Works
{
    public class WorksPicturesMappingMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Works.WorksPicturesMapping>
    {
        public WorksPicturesMappingMap()
        {
            this.ToTable("Works_Pictures_Mapping");
            this.HasKey(c => c.Id);
            this.HasRequired(pp => pp.Picture).WithMany().HasForeignKey(pp => pp.PictureId);
            // WorkId is the required foreign key that places each row in the owning Works record's
            // WorksPicturesMapping collection.
            this.HasRequired(pp => pp.Works).WithMany(p=>p.WorksPicturesMapping).HasForeignKey(pp => pp.WorkId);
        }
    }
}
