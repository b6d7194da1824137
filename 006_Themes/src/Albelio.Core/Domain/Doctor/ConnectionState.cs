namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// The state of a chat connection
    /// </summary>
    public enum ConnectionState
    {
        Pending = 0,
        Accept = 1,
        Close = 2
    }
}
