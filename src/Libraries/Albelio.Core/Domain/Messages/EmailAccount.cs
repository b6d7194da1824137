namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// Represents an e-mail account messages are sent from
    /// </summary>
    public partial class EmailAccount : BaseEntity
    {
        public string Email { get; set; }

        public string DisplayName { get; set; }
    }
}
