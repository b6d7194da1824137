namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a patient's gender
    /// </summary>
    public enum Gender
    {
        Male = 1,
        Female = 2
    }
}
