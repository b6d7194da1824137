namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a connection of a chat user
    /// </summary>
    public partial class ChatConnection : BaseEntity
    {

    }
}
