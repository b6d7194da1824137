/*
 * Emails customers about changes to their custom vital parameter maps, then marks those maps as
 * emailed. Execute loads the maps from the service and sends one notification per distinct
 * customer, in that customer's language. Only after every email has been sent does it set
 * AddedToEmail on each map and save that map.
 */
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.VitalParameters;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Messages;
using Albelio.Services.Tasks;
using System.Linq;

namespace Albelio.Services.VitalParameters
{
    /// <summary>
    /// Represents the send vital signs changes task.
    /// </summary>
    public partial class SendVitalSignsChangesTask : ITask
    {
        #region Fields

        private readonly ICustomerService _customerService;
        private readonly IVitalParametersCustomCustomerMapService _vitalParametersCustomCustomerMapService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IWorkContext _workContext;
        private readonly ISettingService _settings;
        private readonly IStoreContext _storeContext;
        private readonly LocalizationSettings _localizationSettings;

        #endregion

        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        public SendVitalSignsChangesTask(ICustomerService customerService,
            IVitalParametersCustomCustomerMapService vitalParametersCustomCustomerMapService,
            IWorkflowMessageService workflowMessageService,
            IWorkContext workContext,
            ISettingService settings,
            IStoreContext storeContext,
            LocalizationSettings localizationSettings)
        {
            this._customerService = customerService;
            this._vitalParametersCustomCustomerMapService = vitalParametersCustomCustomerMapService;
            this._workflowMessageService = workflowMessageService;
            this._workContext = workContext;
            this._settings = settings;
            this._storeContext = storeContext;
            this._localizationSettings = localizationSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes a task
        /// </summary>
        public virtual void Execute()
        {
            var customerMap = _vitalParametersCustomCustomerMapService.GetAllCustomParametersByAddedToEmail();
            // Deduplicating means a customer with three changed maps receives one email, not
            // three.
            var customerIds = customerMap.Select(x => x.CustomerId).Distinct();
            foreach (var customerId in customerIds)
            {
                var customer = _customerService.GetCustomerById(customerId);
                // The customer's stored language for the current store is used; when it is unset,
                // the default admin language is used instead.
                var languageId = customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId,
                                                               _storeContext.CurrentStore.Id) ??
                                   _localizationSettings.DefaultAdminLanguageId;
                _workflowMessageService.SendVitalSignsChangesNotification(_customerService.GetCustomerById(customerId), languageId);
            }

            // Flagging runs as a separate pass after all emails, so if a send throws partway
            // through, no map is marked and none of the sends are recorded as done.
            foreach (var map in customerMap)
            {
                map.AddedToEmail = true;
                // Each map is saved on its own, with one update call per map, so three maps for
                // one customer mean three updates but only one email.
                _vitalParametersCustomCustomerMapService.UpdateCustomParameter(map);
            }
        }

        #endregion
    }
}
