/*
 * Runs as a scheduled task that makes two passes over custom vital-parameter assignments. The
 * first pass sends a reminder to each distinct customer who has a custom parameter for today. It
 * uses the language stored on the customer for the current store, or the default admin language
 * when none is stored. The second pass goes through every custom parameter, whatever its date, and
 * switches off any whose measurement period ended before today, saving each change.
 */
using Albelio.Core;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Tasks;
using System;
using System.Linq;
using Albelio.Services.VitalParameters;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Common;
using Albelio.Services.Localization;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.VitalParameters;

namespace Albelio.Services.VitalParameters
{
    public class SendReminderToCompleteVitalParametersTask : ITask
    {
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IWorkContext _workContext;
        private readonly IVitalParametersCustomCustomerMapService _vitalParametersCustomCustomerMapService;
        private readonly IStoreContext _storeContext;
        private readonly LocalizationSettings _localizationSettings;

        public SendReminderToCompleteVitalParametersTask(
            IWorkflowMessageService workflowMessageService,
            IWorkContext workContext,
            IVitalParametersCustomCustomerMapService vitalParametersCustomCustomerMap,
            IStoreContext storeContext,
            LocalizationSettings localizationSettings)
        {
            _workflowMessageService = workflowMessageService;
            _workContext = workContext;
            _vitalParametersCustomCustomerMapService = vitalParametersCustomCustomerMap;
            _storeContext = storeContext;
            _localizationSettings = localizationSettings;
        }

        public void Execute()
        {
            var result = _vitalParametersCustomCustomerMapService.GetAllCustomParametersForToday()
                .Select(x => x.Customer);

            // Distinct means a customer with several parameters due today is reminded only once in
            // this pass.
            foreach (var customer in result.Distinct())
            {
                // Entries without a customer are skipped instead of being passed to the attribute
                // lookup.
                if (customer != null)
                {
                    var languageId = customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id)
                        ?? _localizationSettings.DefaultAdminLanguageId;

                    _workflowMessageService.SendReminderToCompleteVitalParametersNotification(customer, languageId);
                }
            }

            foreach (var item in _vitalParametersCustomCustomerMapService.GetAllCustomParameters())
            {
                if (item != null)
                {
                    // DateTime.Now.Date is midnight today, so a parameter ending today stays
                    // active, while one that ended yesterday is switched off.
                    if (item.EndMeasurement < DateTime.Now.Date)
                    {
                        item.State = false;
                        _vitalParametersCustomCustomerMapService.UpdateCustomParameter(item);
                    }
                }
            }
        }
    }
}
