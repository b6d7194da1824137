using Albelio.Core.Domain.Messages;

namespace Albelio.Services.Messages
{
    /// <summary>
    /// E-mail account service
    /// </summary>
    public partial interface IEmailAccountService
    {
        EmailAccount GetEmailAccountById(int emailAccountId);
    }
}
