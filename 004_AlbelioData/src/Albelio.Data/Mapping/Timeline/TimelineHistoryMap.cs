/*
 * Maps TimelineHistory onto the TimelineHistory table; every listed column except Short is NOT
 * NULL.
 */
using Albelio.Core.Domain.Timeline;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Timeline
{
    public class TimelineHistoryMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Timeline.TimelineHistory>
    {
        public TimelineHistoryMap()
        {
            this.ToTable("TimelineHistory");
            this.HasKey(al => al.Id);

            this.Property(al => al.Title).IsRequired();
            // Short is capped at 3000 characters but is not marked required.
            this.Property(al => al.Short).HasMaxLength(3000);
            this.Property(al => al.LanguageId).IsRequired();
            this.Property(al => al.Published).IsRequired();
            this.Property(al => al.CreateDate).IsRequired();
            this.Property(al => al.UpdateDate).IsRequired();
        }
    }
}
