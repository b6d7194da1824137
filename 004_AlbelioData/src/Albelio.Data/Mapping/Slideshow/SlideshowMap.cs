/*
 * Maps Slideshow entries onto the Slideshow table with Id as the key; Title is NOT NULL and at
 * most 250 characters, and Short is NOT NULL.
 */
using Albelio.Core.Domain.Slideshow;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Slideshow
{
    public class SlideshowMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Slideshow.Slideshow>
    {
        public SlideshowMap()
        {
            this.ToTable("Slideshow");
            this.HasKey(c => c.Id);
            this.Property(c => c.LanguageId);
            this.Property(c => c.Title).IsRequired().HasMaxLength(250);
            this.Property(ni => ni.Short).IsRequired();
            this.Property(c => c.IsActive);
            this.Property(c => c.Published);
            this.Property(c => c.CreateDate);
            this.Property(c => c.Number);
            // PictureId is a plain column; no Picture relationship is configured.
            this.Property(c => c.PictureId);
        }
    }
}
