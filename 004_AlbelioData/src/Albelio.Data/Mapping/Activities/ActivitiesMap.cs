/*
 * Maps the Activities entity onto the Activities table for Entity Framework, with Id as the
 * primary key.
 */
using Albelio.Core.Domain.Activities;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Activities
{
    public class ActivitiesMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Activities.Activities>
    {
        public ActivitiesMap()
        {
            this.ToTable("Activities");
            this.HasKey(c => c.Id);
            this.Property(c => c.LanguageId);
            // Title is NOT NULL and at most 250 characters; Short and Full below are NOT NULL but
            // get no length limit here.
            this.Property(c => c.Title).IsRequired().HasMaxLength(250);
            this.Property(ni => ni.Short).IsRequired();
            this.Property(ni => ni.Full).IsRequired();
            this.Property(c => c.IsActive);
            this.Property(c => c.CreateDate);
            this.Property(c => c.UpdateDate);
        }
    }
}
