/*
 * Maps TimelineItem onto the TimelineItem table with Id as the key; all listed columns except
 * Description are NOT NULL.
 */
using Albelio.Core.Domain.Timeline;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Timeline
{
    public class TimelineItemMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Timeline.TimelineItem>
    {
        public TimelineItemMap()
        {
            this.ToTable("TimelineItem");
            this.HasKey(al => al.Id);

            // TimelineHistoryId and PictureId are required plain columns; no navigation
            // relationship is configured for them here.
            this.Property(al => al.TimelineHistoryId).IsRequired();
            this.Property(al => al.PictureId).IsRequired();
            // Description is limited to 3000 characters.
            this.Property(al => al.Description).HasMaxLength(3000);
            this.Property(al => al.Year).IsRequired();
            this.Property(al => al.IsActive).IsRequired();
            this.Property(al => al.CreateDate).IsRequired();
            this.Property(al => al.UpdateDate).IsRequired();
        }
    }
}
