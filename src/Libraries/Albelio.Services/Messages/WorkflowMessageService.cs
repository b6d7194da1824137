/*
 * Turns a named, active message template into a queued e-mail. Every Send method, here and in the
 * shop part of the class, calls SendNotification with a recipient and placeholder and value pairs.
 * SendNotification finds the template and its sending account, replaces the placeholders in the
 * localized subject and body, inserts a QueuedEmail row and returns that row's Id. It returns 0
 * and writes nothing when there is no active template of that name or no account for it, so
 * callers can tell that no mail was queued.
 */
using System;
using System.Linq;
using System.Net;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Localization;

namespace Albelio.Services.Messages
{
    /// <summary>
    /// Workflow message service: a message is the active template of its name, in the recipient's language,
    /// its %Tokens% replaced, queued as a QueuedEmail row
    /// </summary>
    public partial class WorkflowMessageService : IWorkflowMessageService
    {
        private readonly IRepository<MessageTemplate> _messageTemplateRepository;
        private readonly IRepository<EmailAccount> _emailAccountRepository;
        private readonly IRepository<QueuedEmail> _queuedEmailRepository;
        private readonly IStoreContext _storeContext;

        public WorkflowMessageService(IRepository<MessageTemplate> messageTemplateRepository, IRepository<EmailAccount> emailAccountRepository,
            IRepository<QueuedEmail> queuedEmailRepository, IStoreContext storeContext)
        {
            this._messageTemplateRepository = messageTemplateRepository;
            this._emailAccountRepository = emailAccountRepository;
            this._queuedEmailRepository = queuedEmailRepository;
            this._storeContext = storeContext;
        }

        public virtual int SendCustomerApprovedReviewEmail(Customer customer, int languageId)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));
            return SendNotification("Customer.ApprovedReview", languageId, customer.Email, customer.FullName,
                Tuple.Create("%Customer.FullName%", customer.FullName));
        }

        /// <summary>
        /// The address comes from the nutritionist's linked Customer, while the name comes from the
        /// nutritionist, so Customer must be loaded.
        /// </summary>
        public virtual int SendOnlineNutritionistApprovedReviewEmail(OnlineNutritionist onlineNutritionist, int languageId)
        {
            if (onlineNutritionist == null)
                throw new ArgumentNullException(nameof(onlineNutritionist));
            return SendNotification("OnlineNutritionist.ApprovedReview", languageId, onlineNutritionist.Customer.Email, onlineNutritionist.FullName,
                Tuple.Create("%OnlineNutritionist.FullName%", onlineNutritionist.FullName));
        }

        protected virtual int SendNotification(string templateName, int languageId, string toEmail, string toName, params Tuple<string, string>[] tokens)
        {
            // Only active templates count. No ordering is given, so when several active templates
            // share one name, the row picked is not fixed.
            var template = _messageTemplateRepository.Table.FirstOrDefault(t => t.Name == templateName && t.IsActive);
            // The account is looked up only when a template was found, so a missing template and a
            // missing account both end at the next check.
            var emailAccount = template == null ? null : _emailAccountRepository.GetById(template.EmailAccountId);
            if (emailAccount == null)
                return 0;

            //the body is HTML: a token's text is encoded, but for the list of consultations that its task writes as HTML
            string Replace(string text, bool html = false) => tokens.Concat(new[] { Tuple.Create("%Store.Name%", _storeContext.CurrentStore?.Name) })
                .Aggregate(text ?? "", (current, token) => current.Replace(token.Item1,
                    html && token.Item1 != "%Consultations%" ? WebUtility.HtmlEncode(token.Item2) : token.Item2));

            // A null recipient address or name falls back to the sending account's own address or
            // display name. The store name token is added after the caller's tokens, so a caller's
            // own %Store.Name% pair is replaced first. A null token value removes its placeholder,
            // and a null subject or body becomes an empty string.
            var email = new QueuedEmail
            {
                From = emailAccount.Email,
                FromName = emailAccount.DisplayName,
                To = toEmail ?? emailAccount.Email,
                ToName = toName ?? emailAccount.DisplayName,
                Subject = Replace(template.GetLocalized(t => t.Subject, languageId)),
                Body = Replace(template.GetLocalized(t => t.Body, languageId), true),
                EmailAccountId = emailAccount.Id,
                CreatedOnUtc = DateTime.UtcNow
            };
            _queuedEmailRepository.Insert(email);
            // The Id read here is the one the row holds after Insert.
            return email.Id;
        }
    }
}
