// The entities whose tables the migrations build (QuateRexSchemaMigrationVer2, Ver4), written from them: no other
// file of the parts names their members.
using System;
using Albelio.Core;

namespace Albelio.Core.Domain.Security
{
    public partial class OtpRecord : BaseEntity
    {
        public int CustomerId { get; set; }

        public string Otp { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}

namespace Albelio.Core.Domain.Directory
{
    public partial class Region : BaseEntity
    {
        public string Name { get; set; }

        public int CountryId { get; set; }
    }

    public partial class City : BaseEntity
    {
        public string Name { get; set; }

        public int RegionId { get; set; }
    }

    public partial class Area : BaseEntity
    {
        public string Name { get; set; }

        public int CityId { get; set; }
    }
}

namespace Albelio.Core.Domain.Orders
{
    public partial class NegotiableOrderHistory : BaseEntity
    {
        public int OrderId { get; set; }

        public string Note { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
