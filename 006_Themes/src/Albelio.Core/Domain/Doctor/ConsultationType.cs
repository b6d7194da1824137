namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a session (consultation) type: the names of the session type rows
    /// </summary>
    public enum ConsultationType
    {
        FaceToFace = 1,
        Online = 2,
        LiveCall = 3,
        Office = 4,
        Consultation = 5
    }
}
