/*
 * Maps Works onto the Works table with Id as the key; Title and Client are NOT NULL and capped at
 * 250 characters, and Full is NOT NULL with no length limit here.
 */
using Albelio.Core.Domain.Works;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Works
{
    public class WorksMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Works.Works>
    {
        public WorksMap()
        {
            this.ToTable("Works");
            this.HasKey(c => c.Id);
            this.Property(c => c.LanguageId);
            this.Property(c => c.Title).IsRequired().HasMaxLength(250);
            this.Property(c => c.IsActive);
            this.Property(c => c.Client).IsRequired().HasMaxLength(250);
            this.Property(c => c.CreateDate);
            this.Property(ni => ni.Full).IsRequired();
            this.Property(c => c.UpdateDate);
        }
    }
}
