/*
 * Maps CustomerWork onto the CustomerWork table; only Title gets explicit rules, being NOT NULL
 * and at most 250 characters.
 */
using Albelio.Core.Domain.CustomerWork;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.CustomerWork
{
    public class CustomerWorkMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.CustomerWork.CustomerWork>
    {
        public CustomerWorkMap()
        {
            this.ToTable("CustomerWork");
            this.HasKey(c => c.Id);
            this.Property(c => c.LanguageId);
            this.Property(c => c.Title).IsRequired().HasMaxLength(250);
            this.Property(c => c.IsActive);
            this.Property(c => c.Published);
            this.Property(c => c.CreateDate);
            this.Property(c => c.Number);
            // PictureId is mapped as a plain column, with no relationship to a Picture entity
            // configured here.
            this.Property(c => c.PictureId);
        }
    }
}
