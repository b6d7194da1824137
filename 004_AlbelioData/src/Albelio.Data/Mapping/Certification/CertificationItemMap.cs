/*
 * Maps CertificationItem onto the Certification table; Title, Short and Full are NOT NULL, and the
 * two meta fields are capped at 400 characters.
 */
using Albelio.Core.Domain.Certification;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Certification
{
    public class CertificationItemMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Certification.CertificationItem>
    {
        public CertificationItemMap()
        {
            this.ToTable("Certification");
            this.HasKey(ni => ni.Id);
            this.Property(ni => ni.Title).IsRequired();
            this.Property(ni => ni.Short).IsRequired();
            this.Property(ni => ni.Full).IsRequired();
            this.Property(ni => ni.MetaKeywords).HasMaxLength(400);
            this.Property(ni => ni.MetaTitle).HasMaxLength(400);
            // Every item must belong to a Language through LanguageId, and deleting that language
            // also deletes its certification rows.
            this.HasRequired(ni => ni.Language).WithMany().HasForeignKey(ni => ni.LanguageId).WillCascadeOnDelete(true);
        }
    }
}
