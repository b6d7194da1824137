/*
 * Maps the link rows joining a ProjectsUnderConstruction record to a Picture, stored in
 * ProjectsUnderConstruction_Picture_Mapping and keyed by Id.
 */
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.ProjectsUnderConstructions
{
    public class ProjectsUnderConstructionPictureMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.ProjectsUnderConstructions.ProjectsUnderConstructionPicturesMapping>
    {
        public ProjectsUnderConstructionPictureMap()
        {
            this.ToTable("ProjectsUnderConstruction_Picture_Mapping");
            this.HasKey(pp => pp.Id);

            // Both foreign keys are required, so a row cannot exist without both its picture and
            // its project.
            this.HasRequired(pp => pp.Picture).WithMany().HasForeignKey(pp => pp.PictureId);
            this.HasRequired(pp => pp.ProjectsUnderConstruction).WithMany(p => p.ProjectsUnderConstructionPicturesMapping).HasForeignKey(pp => pp.ProjectsUnderConstructionId);
        }
    }
}
