namespace Albelio.Services.Doctors
{
    /// <summary>
    /// Doctor service
    /// </summary>
    public partial class DoctorService : IDoctorService
    {
    }
}
