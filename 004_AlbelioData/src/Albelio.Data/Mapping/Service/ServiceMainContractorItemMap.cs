/*
 * Maps ServiceMainContractorItem onto the ServiceMainContractor table, configured the same way as
 * the certification items.
 */
using Albelio.Core.Domain.Service;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Service
{
    public class ServiceMainContractorItemMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Service.ServiceMainContractorItem>
    {
        public ServiceMainContractorItemMap()
        {
            this.ToTable("ServiceMainContractor");
            this.HasKey(ni => ni.Id);
            this.Property(ni => ni.Title).IsRequired();
            this.Property(ni => ni.Short).IsRequired();
            this.Property(ni => ni.Full).IsRequired();
            // The meta fields are not marked required but are limited to 400 characters.
            this.Property(ni => ni.MetaKeywords).HasMaxLength(400);
            this.Property(ni => ni.MetaTitle).HasMaxLength(400);
            // LanguageId is a required foreign key to Language; deleting a language also deletes
            // its rows here.
            this.HasRequired(ni => ni.Language).WithMany().HasForeignKey(ni => ni.LanguageId).WillCascadeOnDelete(true);
        }
    }
}
