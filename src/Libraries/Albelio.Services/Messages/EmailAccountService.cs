/*
 * Loads an e-mail account by its identifier.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.Messages;

namespace Albelio.Services.Messages
{
    /// <summary>
    /// E-mail account service
    /// </summary>
    public partial class EmailAccountService : IEmailAccountService
    {
        private readonly IRepository<EmailAccount> _emailAccountRepository;

        public EmailAccountService(IRepository<EmailAccount> emailAccountRepository)
        {
            this._emailAccountRepository = emailAccountRepository;
        }

        public virtual EmailAccount GetEmailAccountById(int emailAccountId)
        {
            // Identifier 0 means no account and returns null without a repository call; any other
            // value goes to GetById.
            return emailAccountId == 0 ? null : _emailAccountRepository.GetById(emailAccountId);
        }
    }
}
