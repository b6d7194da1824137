/*
 * Maps VisitorLog rows to the VisitorLog table with Id as the key, where both Visitors and
 * VisitedOn must be present.
 */
using Albelio.Core.Domain.Service;
using System.Data.Entity.ModelConfiguration;

namespace Albelio.Data.Mapping.Service
{
    public class VisitorLogMap : AlbelioEntityTypeConfiguration<Albelio.Core.Domain.Service.VisitorLog>
    {
        public VisitorLogMap()
        {
            this.ToTable("VisitorLog");
            this.HasKey(ni => ni.Id);
            this.Property(ni => ni.Visitors).IsRequired();
            
            this.Property(ni => ni.VisitedOn).IsRequired();
        }
    }
}
