/*
 * Grants the privilege customer role to customers whose total reaches a threshold. It finds the
 * roles with system names vipMember and privilegeMember, matched case-insensitively. If the
 * privilege role exists, it reads upgrade candidates through a LINQ to SQL data context, using the
 * "member.Privilege" setting as the threshold (default 5000000). It checks each row's Total
 * against that threshold again. Each qualifying customer that loads gets the role, is saved, is
 * sent a role notification and is counted. The run ends by logging the VIP and privilege counters.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Tasks;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using Albelio.Services.Configuration;

namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class UpdateCustomerRole : ITask
    {
        private readonly ICustomerService _customerService;
        private readonly ICustomerReportService _customerReportService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly ISettingService _settingService;
        private readonly ILogger _logger;

        public UpdateCustomerRole(ICustomerService customerService, 
            ICustomerReportService customerReportService, 
            IWorkflowMessageService workflowMessageService,
            ISettingService settingService,
            ILogger logger)
        {
            this._customerService = customerService;
            this._customerReportService = customerReportService;
            this._workflowMessageService = workflowMessageService;
            this._settingService = settingService;
            this._logger = logger;
        }

        public void Execute()
        {
            int updatevip = 0;
            int updateprivilege = 0;
            // The threshold is passed to the database call and also checked per row; with the
            // default, a total of exactly 5000000 qualifies and 4999999 does not.
            int privilegeMax = _settingService.GetSettingByKey<int>("member.Privilege", 5000000);

            IList<CustomerRole> customerRoles = _customerService.GetAllCustomerRoles(true);
            CustomerRole privilegerole = null;
            CustomerRole viprole = null;

            // If several roles share a system name, the last one in the list is kept.
            foreach(var x in customerRoles)
            {
                if (x.SystemName.Equals("vipMember", StringComparison.OrdinalIgnoreCase))
                {
                    viprole = x;
                }
                else if (x.SystemName.Equals("privilegeMember", StringComparison.OrdinalIgnoreCase))
                {
                    privilegerole = x;
                }
            }

            // Without a privilege role no database work is done, and the log reports zero for both
            // counters.
            if(privilegerole != null)
            {
                // The connection string comes from the data settings loaded here, not from an
                // injected context.
                DataSettingsManager dataSettingsManager = new DataSettingsManager();
                DataSettings dataSettings = dataSettingsManager.LoadSettings();

                using (UpgradeMemberDataContext db = new UpgradeMemberDataContext(dataSettings.DataConnectionString))
                {
                    // The single result is read lazily as the loop below enumerates it, and it can
                    // be enumerated only once.
                    ISingleResult<GetUpgradeMembersResult> query = db.GetUpgradeMembers(privilegeMax, 0);
                    if (query != null)
                    {
                        foreach (GetUpgradeMembersResult r in query)
                        {
                            // This repeats the threshold test for each row, so rows below it are
                            // skipped whatever the database call returned.
                            if (r.Total >= privilegeMax)
                            {
                                // Customers that do not load are skipped and not counted.
                                Core.Domain.Customers.Customer customer = _customerService.GetCustomerById(r.Customer_Id);
                                if (customer != null)
                                {
                                    //add privilege role
                                    customer.CustomerRoles.Add(privilegerole);
                                    //update customer 
                                    _customerService.UpdateCustomer(customer);

                                    // The notification goes out after the save, so a failure in
                                    // sending leaves the role already stored.
                                    _workflowMessageService.SendNewCustomerRole(customer, "privilege", 1);

                                    // Only customers that were saved and notified are counted.
                                    updateprivilege++;
                                }
                            }
                        }
                    }

                
                }
            }

            // Both counters appear in one information entry when the run ends.
            _logger.Information(String.Format("Schedule task: Update customer role ({0}) VIP member.  ({1}) Privilege member", updatevip, updateprivilege));
        }

    }
}
