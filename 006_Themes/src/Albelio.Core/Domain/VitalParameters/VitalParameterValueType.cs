namespace Albelio.Core.Domain.VitalParameters
{
    /// <summary>
    /// The kind of value of a vital parameter
    /// </summary>
    public enum VitalParameterValueType
    {
        MixedNumeric = 1
    }
}
