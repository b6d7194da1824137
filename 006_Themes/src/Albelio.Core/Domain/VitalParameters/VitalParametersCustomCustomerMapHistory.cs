namespace Albelio.Core.Domain.VitalParameters
{
    /// <summary>
    /// Represents a change of a vital parameter prescribed to a customer
    /// </summary>
    public partial class VitalParametersCustomCustomerMapHistory : BaseEntity
    {
        public int VitalParameterCustomCustomerMapId { get; set; }
    }
}
