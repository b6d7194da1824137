/*
 * Maps the link rows that tie an Activities record to a Picture, stored in
 * Activities_Pictures_Mapping and keyed by Id.
 */
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Activities
{
    public class ActivitiesPicturesMappingMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Activities.ActivitiesPicturesMapping>
    {
        public ActivitiesPicturesMappingMap()
        {
            this.ToTable("Activities_Pictures_Mapping");
            this.HasKey(c => c.Id);
            // Each row must name a picture; WithMany() with no argument gives Picture no
            // collection pointing back at these rows.
            this.HasRequired(pp => pp.Picture).WithMany().HasForeignKey(pp => pp.PictureId);
            this.HasRequired(pp => pp.Activities).WithMany(p=>p.ActivitiesPicturesMapping).HasForeignKey(pp => pp.ActivitiesId);
        }
    }
}
