/*
 * Sends reminders about past consultations that are still open, first to each consultation's
 * nutritionist and then to the open specialists-board participants, and finally one combined
 * report to the clinic. The consultations come from the doctor service. Each is notified through
 * the workflow message service in the recipient's language and also becomes one HTML line of the
 * clinic report. The report is built in a StringBuilder inside the loop and sent once after it.
 * Nothing is sent at all when the query returns no consultations.
 */
using Albelio.Core.Domain.Localization;
using Albelio.Services.Doctors;
using Albelio.Services.Localization;
using Albelio.Services.Tasks;
using System.Linq;
using System.Text;
using System.Globalization;
using Albelio.Services.Messages;
using Albelio.Services.Common;
using Albelio.Core;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;

namespace Albelio.Services.OnlineNutritionists
{
    public class CheckPastOpenedConsultationsTask : ITask
    {
        private readonly IDoctorService _doctorService;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly LocalizationSettings _localizationSettings;
        private readonly IStoreContext _storeContext;
        private readonly IChatService _chatService;

        public CheckPastOpenedConsultationsTask(IDoctorService doctorService, ILocalizationService localizationService, IWorkflowMessageService workflowMessageService, LocalizationSettings localizationSettings
            , IStoreContext storeContext, IChatService chatService)
        {
            _doctorService = doctorService;
            _localizationService = localizationService;
            _workflowMessageService = workflowMessageService;
            _localizationSettings = localizationSettings;
            _storeContext = storeContext;
            _chatService = chatService;
        }

        /// <summary>
        /// Each recipient's language is read per store, so the current store must be resolvable
        /// when the task runs.
        /// </summary>
        public void Execute()
        {
            var consultations = _doctorService.GetPastOpenedConsultations();

            StringBuilder openedConsultationsInfo = new StringBuilder();
            // The clinic report is sent only inside this check, so an empty result produces
            // neither individual nor summary messages.
            if (consultations.Any())
            {
                foreach (var openedConsultation in consultations)
                {
                    // The language comes from the nutritionist's customer attribute for the
                    // current store; when that attribute is missing, the default admin language is
                    // used instead.
                    var customerLanguageId = openedConsultation.OnlineNutritionist.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ?? _localizationSettings.DefaultAdminLanguageId;
                    _workflowMessageService.SendDoctorOpenConsultations(openedConsultation, customerLanguageId);

                    // Board participants are notified in addition to the main nutritionist, who
                    // has already been messaged above.
                    if (openedConsultation.IsSpecialistsBoard)
                    {

                        // Participants without a nutritionist id are skipped, so only specialists
                        // are considered for the board reminder.
                        var participants = openedConsultation.ConsultationParticipants.Where(x => x.OnlineNutritionistId != null).ToArray();
                        foreach (var participant in participants)
                        {
                            // The chat user is matched by the participant customer's GUID in
                            // string form. Its id is then used to ask whether that specialist
                            // still has a connection open for this consultation.
                            ChatUser chatParticipant = _chatService.GetChatUserByGuid(participant.Customer.CustomerGuid.ToString());

                            var hasOpenConnections = _chatService.CheckIfSpecialistHasOpenedConnections(chatParticipant.Id, openedConsultation.Id);
                            if (hasOpenConnections)
                            {
                                // Reuses the same variable for the participant's own language,
                                // with the same fallback to the default admin language.
                                customerLanguageId = participant.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ?? _localizationSettings.DefaultAdminLanguageId;
                                _workflowMessageService.SendDoctorsSpecialistsBoardOpenConsultations(participant.Consultation, customerLanguageId, participant.Customer);
                            }
                        }
                    }

                    // The localized template receives six values in order: consultation id,
                    // nutritionist name, nutritionist email, patient name, appointment date as
                    // day/month/year, and the first interval's start as hours:minutes. With no
                    // intervals, the last value is null, which string.Format renders as empty.
                    string openedConsultationRow = string.Format(_localizationService.GetResource("Consultation.Opened.Line"),
                        openedConsultation.Id,
                        openedConsultation.OnlineNutritionist.FullName,
                        openedConsultation.OnlineNutritionist.Customer.Email,
                        openedConsultation.Customer.FullName,
                        openedConsultation.DoctorAppointment.AppointmentDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                        openedConsultation.DoctorAppointment.AppointmentIntervals.FirstOrDefault()?.StartHour.ToString(@"hh\:mm"));

                    // The HTML break is needed because the collected lines are sent as an email
                    // body, where a plain newline alone would not split them.
                    openedConsultationsInfo.AppendLine(openedConsultationRow + "<br />");
                }

                _workflowMessageService.SendClinicOpenConsultations(openedConsultationsInfo.ToString(), _localizationSettings.DefaultAdminLanguageId);
            }
        }
    }
}
