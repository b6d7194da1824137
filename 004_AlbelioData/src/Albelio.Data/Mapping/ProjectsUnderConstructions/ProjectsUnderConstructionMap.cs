/*
 * Maps ProjectsUnderConstruction onto the ProjectsUnderConstruction table with Id as the key; its
 * columns match those of the Activities and Construction mappings.
 */
using Albelio.Core.Domain.ProjectsUnderConstructions;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.ProjectsUnderConstructions
{
    public class ProjectsUnderConstructionMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.ProjectsUnderConstructions.ProjectsUnderConstruction>
    {
        public ProjectsUnderConstructionMap()
        {
            this.ToTable("ProjectsUnderConstruction");
            this.HasKey(c => c.Id);
            this.Property(c => c.LanguageId);
            this.Property(c => c.Title).IsRequired().HasMaxLength(250);
            // Short and Full are NOT NULL but, unlike Title, get no maximum length, so convention
            // decides their column size.
            this.Property(ni => ni.Short).IsRequired();
            this.Property(ni => ni.Full).IsRequired();
            this.Property(c => c.IsActive);
            this.Property(c => c.CreateDate);
            this.Property(c => c.UpdateDate);
        }
    }
}
