/*
 * Sends doctors an email about custom vital parameter values their patients entered the previous
 * day. Execute loads those entries once and groups them by the doctor who last edited each entry's
 * custom parameter map, then by patient within each doctor. The email language is resolved once
 * per doctor. One notification is then sent per patient, carrying that patient's entries and the
 * doctor's medical assistant.
 */
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Core.Domain.VitalParameters;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.MedicalAssistants;
using Albelio.Services.Messages;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Tasks;
using System;
using System.Linq;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    /// Represents the send new vital parameter entries email task.
    /// </summary>
    public partial class SendVitalParameterNewValuesEmailTask : ITask
    {
        #region Fields

        private readonly ICustomerVitalParameterEntryService _customerVitalParameterEntryService;
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly ICustomerService _customerService;
        private readonly IStoreContext _storeContext;
        private readonly IMedicalAssistantService _medicalAssistantService;
        private readonly LocalizationSettings _localizationSettings;

        #endregion

        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        public SendVitalParameterNewValuesEmailTask(ICustomerVitalParameterEntryService customerVitalParameterEntryService,
            IOnlineNutritionistService onlineNutritionistService,
            IWorkflowMessageService workflowMessageService,
            ICustomerService customerService,
            IStoreContext storeContext,
            IMedicalAssistantService medicalAssistantService,
            LocalizationSettings localizationSettings)
        {
            _customerVitalParameterEntryService = customerVitalParameterEntryService;
            _onlineNutritionistService = onlineNutritionistService;
            _workflowMessageService = workflowMessageService;
            _customerService = customerService;
            _storeContext = storeContext;
            _medicalAssistantService = medicalAssistantService;
            _localizationSettings = localizationSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes a task
        /// </summary>
        public void Execute()
        {
            // DateTime.Today is midnight in local server time, so subtracting one day selects the
            // whole previous calendar day, whatever hour the task runs.
            var date = DateTime.Today.AddDays(-1);
            var vitalParametersEntries = _customerVitalParameterEntryService.GetCustomParametersEntriesForDate(date);

            // The doctor is taken from the map's LastEditedById, and Distinct means two entries
            // edited by the same doctor lead to one pass, not two.
            foreach (var doctorId in vitalParametersEntries.Select(x => x.VitalParametersCustomCustomerMap.LastEditedById).Distinct())
            {
                var doctor = _onlineNutritionistService.GetOnlineNutritionistById(doctorId);
                // Uses the doctor's language attribute for the current store, and falls back to
                // the default admin language when that attribute is unset.
                var languageId = doctor.Customer
                                       .GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId,
                                                           _storeContext.CurrentStore.Id)
                                              ?? _localizationSettings.DefaultAdminLanguageId;

                // Patients are limited to those whose entries this doctor last edited, and
                // deduplicated so each one gets a single email per doctor.
                foreach (int patientId in vitalParametersEntries.Where(x => x.VitalParametersCustomCustomerMap.LastEditedById == doctorId)
                                                                .Select(x => x.CustomerId).Distinct())
                {
                    var patient = _customerService.GetCustomerById(patientId);
                    var patientCustEntriesForToday = vitalParametersEntries.Where(x => x.CustomerId == patientId);
                    MedicalAssistant medicalAssistant = _medicalAssistantService.GetMedicalAssistantByOnlineNutritionistId(doctor.Id);
                    // The selected entries are turned into a list before being handed to the
                    // message service, together with the resolved language and the assistant.
                    _workflowMessageService.SendDoctorNewParameterEntriesNotification(doctor, patient, patientCustEntriesForToday.ToList(), languageId, medicalAssistant);
                }
            }
        }

        #endregion
    }
}
