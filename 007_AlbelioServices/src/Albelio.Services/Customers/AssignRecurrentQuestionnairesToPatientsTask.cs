/*
 * Runs as a scheduled task that closes out old recurrent questionnaire responses, opens a fresh
 * response for each active recurrence, and notifies the affected patients. Execute works in three
 * passes. First it locks every fetched response not created on the current UTC date. Then it walks
 * the recurrence associations, invalidating expired ones and inserting a new editable response
 * where none exists for today. Finally it sends one inbox message, one reminder email and one hub
 * update per patient, so a patient with several due questionnaires gets a single notification
 * listing all of them.
 */
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Questionnaire;
using Albelio.Services.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Common;

namespace Albelio.Services.Customers
{
    /// <summary>
    /// Holds only injected services; all per-run state lives in locals of Execute, so each run
    /// starts empty.
    /// </summary>
    class AssignRecurrentQuestionnairesToPatientsTask : ITask
    {
        private readonly IQuestionnaireService _questionnaireService;
        private readonly IStoreContext _storeContext;
        private readonly ICustomerService _customerService;
        private readonly ILocalizationService _localizationService;
        private readonly IMessageInboxService _messageInboxService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly LocalizationSettings _localizationSettings;
        private readonly INotificationsHubService _notificationsHubService;

        /// <summary>
        /// Ctor
        /// </summary>
        public AssignRecurrentQuestionnairesToPatientsTask(
            IQuestionnaireService questionnaireService,
            IStoreContext storeContext,
            ICustomerService customerService,
            ILocalizationService localizationService,
            IMessageInboxService messageInboxService,
            IWorkflowMessageService workflowMessageService,
            LocalizationSettings localizationSettings,
            INotificationsHubService notificationsHubService)
        {
            _questionnaireService = questionnaireService;
            _storeContext = storeContext;
            _customerService = customerService;
            _localizationService = localizationService;
            _messageInboxService = messageInboxService;
            _workflowMessageService = workflowMessageService;
            _localizationSettings = localizationSettings;
            _notificationsHubService = notificationsHubService;
        }

        /// <summary>
        /// Executes a task
        /// </summary>
        public void Execute()
        {
            // Mark all questionnaire responses as not editable if patient didn't finish the questionnaire before following day 00:00
            var questionnaireResponsesForPatient = _questionnaireService.GetRecurrentQuestionnairesForCustomer(0, true);
            // Keeps only responses whose UTC creation date differs from today's UTC date, so a
            // response created earlier today, such as one inserted by an earlier run on the same
            // day, stays editable.
            questionnaireResponsesForPatient = questionnaireResponsesForPatient.Where(x => x.CreatedOnUtc.Date != DateTime.UtcNow.Date).ToList();
            for (var i = 0; i < questionnaireResponsesForPatient.Count(); i++)
            {
                // Each kept response is locked and saved through its own service call.
                questionnaireResponsesForPatient[i].IsEditable = false;
                _questionnaireService.UpdateQuestionnaireResponseHeader(questionnaireResponsesForPatient[i]);
            }

            // Create new questionnaire response for today for each recurring questionnaire association for current patient
            var recurrentQuestionnaireAssociations = _questionnaireService.GetRecurrentQuestionnairesAssociations(true);
            // Maps a patient id to the questionnaires due today, so the notification pass below
            // sends one message per patient rather than one per association.
            var customerIdsQuestionnaires = new Dictionary<int, List<QuestionnaireHeader>>();
            foreach (var recurrentQuestionnaireAssociation in recurrentQuestionnaireAssociations)
            {
                // An association whose ToDate is before today's local date is stamped as
                // invalidated and gets no new response; for example, ToDate on the 10th with a run
                // on the 11th invalidates it.
                if (DateTime.Compare(recurrentQuestionnaireAssociation.ToDate, DateTime.Today) < 0)
                {
                    recurrentQuestionnaireAssociation.InvalidatedOnUtc = DateTime.UtcNow;
                    _questionnaireService.UpdateQuestionnaireRecurrenceDoctorAssociation(recurrentQuestionnaireAssociation);
                    continue;
                }
                // A response is created only when today lies within FromDate..ToDate inclusive,
                // the association reports itself assignable, and the service returns no response
                // for this customer and questionnaire for today; for example, FromDate the 1st,
                // ToDate the 10th and a run on the 5th with no response yet passes.
                if (DateTime.Compare(recurrentQuestionnaireAssociation.FromDate, DateTime.Today) <= 0 &&
                    DateTime.Compare(DateTime.Today, recurrentQuestionnaireAssociation.ToDate) <= 0 &&
                    recurrentQuestionnaireAssociation.IsQuestionnaireAssignable() &&
                    _questionnaireService.GetRecurrentQuestionnaireResponseHeaderForToday(recurrentQuestionnaireAssociation.CustomerId, recurrentQuestionnaireAssociation.QuestionnaireId) is null)
                {
                    // User is expected to fill the questionnaire
                    if (customerIdsQuestionnaires.Keys.Contains(recurrentQuestionnaireAssociation.CustomerId))
                    {
                        customerIdsQuestionnaires[recurrentQuestionnaireAssociation.CustomerId].Add(recurrentQuestionnaireAssociation.Questionnaire);
                    }
                    else
                    {
                        customerIdsQuestionnaires.Add(recurrentQuestionnaireAssociation.CustomerId, new List<QuestionnaireHeader> { recurrentQuestionnaireAssociation.Questionnaire });
                    }

                    // Create
                    var questionnaireResponse = new QuestionnaireResponseHeader()
                    {
                        AssignedToId = recurrentQuestionnaireAssociation.CustomerId,
                        ForCustomerId = recurrentQuestionnaireAssociation.CustomerId,
                        IsEditable = true,
                        QuestionnaireHeaderId = recurrentQuestionnaireAssociation.QuestionnaireId,
                        CreatedOnUtc = DateTime.UtcNow,
                        UpdatedOnUtc = DateTime.UtcNow,
                    };

                    // The new response is editable and both assigned to and about the patient; a
                    // run on a later day will lock it in the first pass.
                    _questionnaireService.InsertQuestionnaireResponseHeader(questionnaireResponse);
                }
            }

            // Send message notifications (Inbox and email)
            foreach (var customerIdQuestionnaire in customerIdsQuestionnaires)
            {
                var customer = _customerService.GetCustomerById(customerIdQuestionnaire.Key);
                // Subject, body and email use the patient's stored language attribute for the
                // current store, falling back to the default admin language when that attribute is
                // absent.
                var questionnaires = customerIdQuestionnaire.Value;

                // Get customer language id current store
                int languageId = customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ??
                    _localizationSettings.DefaultAdminLanguageId;

                var messageInbox = new MessageInbox
                {
                    FromUserId = null,
                    ToUserId = customer.Id,
                    Subject = _localizationService.GetResource("RecurrentQuestionnaires.Notification.Subject", languageId),
                    Body = _localizationService.GetResource("RecurrentQuestionnaires.Notification.Body", languageId),
                    Notification = true,
                    CreatedOnUtc = DateTime.UtcNow,
                    MessageInboxCategoryId = _messageInboxService.GetMessageInboxCategoryBySysName(MessageInboxCategoryTypes.ToDo.ToString())?.Id,
                    MessageInboxCategoryTypeId = _messageInboxService.GetMessageInboxCategoryTypeBySysName(MessageInboxCategoryTypeTypes.NewOnlineContent.ToString())?.Id
                };
                _messageInboxService.InsertMessage(messageInbox);

                // The email gets the full list of questionnaires collected for this patient, in
                // the order their associations were enumerated.
                _workflowMessageService.SendReminderToCompleteRecurrentQuestionnaires(customer, questionnaires, languageId);

                // Passes the category type id just stored on the inbox message, keyed by the
                // patient's GUID and id.
                _notificationsHubService.UpdateCustomerNotificationsByType(customer.CustomerGuid.ToString(), customer.Id, messageInbox.MessageInboxCategoryTypeId);
            }
        }
    }
}
