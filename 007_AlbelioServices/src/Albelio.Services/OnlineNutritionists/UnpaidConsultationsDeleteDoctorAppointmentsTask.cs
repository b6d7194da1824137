/*
 * Runs two clean-ups of doctor appointments on each execution. The first deletes appointments that
 * never got a consultation, after a configured interval. The second cancels consultations left
 * unpaid for longer than another configured number of minutes: it releases their booked intervals
 * and marks the appointment inactive and the consultation CanceledBySystem. It also returns any
 * linked campaign voucher and notifies the customer. When payment is not skipped and the store
 * uses wallet payment, it logs into a SOAP payment gateway once. It then asks that gateway to
 * expire each cancelled order, and a failed expiry ends the run with an exception after that
 * consultation has been saved.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Albelio.Core;
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Logging;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Payment;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.CustomCampaigns;
using Albelio.Services.DoctorAvailabilities;
using Albelio.Services.Doctors;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Tasks;

namespace Albelio.Services.OnlineNutritionists
{
    public class UnpaidConsultationsDeleteDoctorAppointmentsTask: ITask
    {
        private readonly IDoctorService _doctorService;
        private readonly ISettingService _settingService;
        private readonly ILogger _logger;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly ICustomCampaignVoucherUsageHistoryService _customCampaignVoucherUsageHistoryService;
        private readonly IStoreContext _storeContext;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly ILocalizationService _localizationService;

        private readonly LocalizationSettings _localizationSettings;
        private readonly Core.Domain.StoreInformationSettings _storeInformationSettings;

        public UnpaidConsultationsDeleteDoctorAppointmentsTask(IDoctorService doctorService, ISettingService settingService, ILogger logger, 
            IWorkflowMessageService workflowMessageService, ICustomCampaignVoucherUsageHistoryService customCampaignVoucherUsageHistoryService, IStoreContext storeContext,
            ICustomerActivityService customerActivityService, ILocalizationService localizationService, LocalizationSettings localizationSettings, Core.Domain.StoreInformationSettings storeInformationSettings)
        {
            _doctorService = doctorService;
            _settingService = settingService;
            _logger = logger;
            _workflowMessageService = workflowMessageService;
            _customCampaignVoucherUsageHistoryService = customCampaignVoucherUsageHistoryService;
            _storeContext = storeContext;
            _customerActivityService = customerActivityService;
            _localizationService = localizationService;
            _localizationSettings = localizationSettings;
            _storeInformationSettings = storeInformationSettings;
        }

        public virtual void Execute()
        {
            // The interval setting defaults to 0 when missing and is handed to the service as is;
            // its meaning is decided there.
            var deleteDoctorAppointmentsIntervalWithoutConsultation = _settingService.GetSettingByKey("UnfinishedAppointments.DeleteDoctorAppoinments.Interval", 0);
            // The async deletion is run on the thread pool and waited on synchronously, so it
            // finishes before the unpaid check starts. If it fails, Wait throws an
            // AggregateException and the rest of the task is not run.
            var getAppointmentsWithNoConsultation = System.Threading.Tasks.Task.Run(async () => await _doctorService.DeleteDoctorAppointmentWithoutConsultation(deleteDoctorAppointmentsIntervalWithoutConsultation));
            getAppointmentsWithNoConsultation.Wait();

            // A missing or non-positive value turns the unpaid-consultation cancellation off
            // entirely.
            var deleteDoctorAppointmentsIntervalUnpaidConsultation = _settingService.GetSettingByKey("UnpaidConsultations.DeleteDoctorAppoinments.Interval", 0);
            if (deleteDoctorAppointmentsIntervalUnpaidConsultation > 0)
            {
                // A consultation qualifies when more minutes than the setting have passed since
                // creation, measured in UTC. It must also have an appointment with at least one
                // interval and must not already be CanceledBySystem. With a setting of 30, one
                // created 45 minutes ago qualifies, while one created exactly 30 minutes ago does
                // not. The filter is deferred, so it is evaluated again when the loop below
                // enumerates it.
                var unpaidConsultations = _doctorService.GetUnpaidConsultations().Where(c =>
                    (DateTime.UtcNow - c.CreatedOnUtc).TotalMinutes >
                    deleteDoctorAppointmentsIntervalUnpaidConsultation 
                    && c.DoctorAppointment != null
                    && c.ConsultationStatus != (int)ConsultationStatus.CanceledBySystem 
                    && c.DoctorAppointment.AppointmentIntervals.Any());

                if (unpaidConsultations.Any())
                {
                    // Gateway expiry is used only when the skip-payment setting is not exactly
                    // "True" (a missing setting counts as not skipped) and the store's payment
                    // method is Wallet.
                    bool shouldCancelPayment = _settingService.GetSettingByKey<string>("payment.skippayment", null) != "True" && _storeInformationSettings.PaymentMethod == PaymentMethod.Wallet;
                    object loginResult = null;
                    Type mobilPayClientType = null;

                    if (shouldCancelPayment)
                    {
                        // Sandbox credentials and endpoint are read first and kept unless the
                        // sandbox flag below switches to live values.
                        string username = _settingService.GetSettingByKey<string>("payment.mobilpay.sandbox.username", null);
                        string password = _settingService.GetSettingByKey<string>("payment.mobilpay.sandbox.password", null);
                        string wsdl = _settingService.GetSettingByKey("payment.mobilpay.sandbox.wsdl", "https://sandboxsecure.mobilpay.ro/api/payment2/?wsdl");

                        // Only the exact string "False" selects the live admin credentials and
                        // endpoint; a missing flag or any other value keeps the sandbox ones.
                        if (_settingService.GetSettingByKey<string>("payment.mobilpay.sandbox", null) == "False")
                        {
                            username = _settingService.GetSettingByKey<string>("payment.mobilpay.admin.username", null);
                            password = _settingService.GetSettingByKey<string>("payment.mobilpay.admin.password", null);
                            wsdl = _settingService.GetSettingByKey("payment.mobilpay.wsdl", "https://secure.mobilpay.ro/api/payment2/?wsdl");
                        }

                        // One client type and one login are made before the loop, and that login
                        // result is reused for every consultation's expire call.
                        mobilPayClientType = SOAPHelper.CreateServiceInstance(wsdl);
                        loginResult = SOAPHelper.InvokeServiceMethodOneParam(mobilPayClientType, "logIn", new object[] { username, password });
                    }

                    foreach (Consultation consultation in unpaidConsultations)
                    {
                        // The provider is chosen from the configured availabilities system for
                        // each consultation.
                        IAvailabilitiesProvider availabilitiesProvider = AvailabilitiesProviderFactory.GetAvailabilitiesProvider(_storeInformationSettings.SpecialistAvailabilitiesSystem);
                        // A consultation whose free intervals cannot be released is skipped
                        // unchanged. It still matches the filter, so it is picked up again on the
                        // next run.
                        bool cancelConsultationFreeIntervals = Executor.Execute(() => availabilitiesProvider.CancelConsultationFreeIntervals(consultation.DoctorAppointmentId.Value, ""));

                        if (!cancelConsultationFreeIntervals)
                        {
                            continue;
                        }
                            
                        // These changes are only made in memory here; they are saved in the
                        // finally block below, after the payment expiry attempt.
                        consultation.DoctorAppointment.Active = false;
                        consultation.DoctorAppointment.Confirmed = false;
                        consultation.ConsultationStatus = (int)ConsultationStatus.CanceledBySystem;
                        consultation.CancelledOnUtc = DateTime.UtcNow;

                        // The customer's language for the current store, or the default admin
                        // language, is used for the cancellation notice sent in the finally block.
                        var customerLanguageId = consultation.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ?? _localizationSettings.DefaultAdminLanguageId;
                        // The voucher usage is loaded before the try, so the finally block can
                        // release it whether or not the expiry succeeds.
                        CustomCampaignVoucherUsageHistory voucherUsage = _customCampaignVoucherUsageHistoryService.GetVoucherUsageHistoryByConsultationId(consultation.Id);

                        // The activity entry is written before the gateway call, so it exists even
                        // if the expiry fails.
                        _customerActivityService.InsertActivity("Consultation.CanceledBySystem", _localizationService.GetResource("ActivityLog.Consultation.CanceledBySystem"), consultation.Id);
                        try
                        {
                            // Expiry is skipped silently when payment cancellation is off or the
                            // login gave no result.
                            if (shouldCancelPayment && mobilPayClientType != null && loginResult != null)
                            {

                                // The gateway session id is read by reflection from the login
                                // result's "id" property.
                                object sessionId = loginResult.GetType().GetProperty("id").GetValue(loginResult);
                                string signature = _settingService.GetSettingByKey<string>("payment.mobilpay.signature", null);
                                string orderId = consultation.Id.ToString();

                                // The expire call takes the session id, the configured signature,
                                // the consultation id as the order id, and a null fourth argument,
                                // in that order.
                                var parameters = new object[]
                                {
                                sessionId,
                                signature,
                                orderId,
                                null
                                };
                                

                                object resultExpire = SOAPHelper.InvokeServiceMethodOneParam(mobilPayClientType, "expire", parameters);
                                // The gateway's answer is read by reflection from the result's
                                // "message" property.
                                object resultMessage = resultExpire.GetType().GetProperty("message").GetValue(resultExpire);

                                // Any message other than "gwApproved" is logged with the
                                // consultation id and turned into an exception carrying that
                                // message.
                                if (!resultMessage.Equals("gwApproved"))
                                {
                                    _logger.InsertLog(LogLevel.Information, "unpaidconsultationstask_expired_errorcode", string.Format("{0} - consultation {1} - {2}", DateTime.UtcNow, orderId, resultMessage));
                                    throw new Exception(resultMessage.ToString());
                                }
                                else
                                    _logger.InsertLog(LogLevel.Information, "unpaidconsultationstask_expired", string.Format("{0} - consultation {1}", DateTime.UtcNow, orderId));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are logged and rethrown wrapped, so the loop stops at this
                            // consultation; the finally block still runs first.
                            _logger.InsertLog(LogLevel.Error, "unpaidconsultationstask_ex", ex.Message);
                            throw new Exception(ex.Message, ex);
                        }
                        finally
                        {
                            // The voucher link is deactivated, and a one-time voucher is marked
                            // unused again so the customer can use it once more.
                            if (voucherUsage != null)
                            {
                                voucherUsage.LinkActive = false;
                                if (voucherUsage.CustomCampaignVoucher.OneTimeOnly)
                                    voucherUsage.CustomCampaignVoucher.Used = false;
                                _customCampaignVoucherUsageHistoryService.UpdateCustomCampaignVoucherUsageHistory(voucherUsage);
                            }

                            // This save persists the inactive appointment and CanceledBySystem
                            // status set above, whether the expiry succeeded or threw.
                            _doctorService.UpdateConsultation(consultation);

                            // The customer is notified even when the expiry failed, before the
                            // exception leaves the task.
                            _workflowMessageService.SendCustomerCancelledUnpaidConsultationNotification(consultation.Customer, consultation.OnlineNutritionist, consultation, customerLanguageId);
                        }
                    }
                }
            }
        }
    }
}
