/*
 * Seeds a fresh installation with the campaign, activity report, appointment chart and PDF
 * template data, all in one protected method that runs its steps in a fixed order. It first grants
 * permissions through the nested provider, then writes five voucher settings through
 * _settingService. It then inserts three PDF template rows and finally the English locale string
 * resources. The two repositories are resolved from EngineContext when the method runs instead of
 * being held in fields. No step looks for existing rows or keys before writing, so each call adds
 * another set of templates and resources.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Data;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Security;
using Albelio.Core.Infrastructure;
using Albelio.Services.Security;

namespace Albelio.Web.Infrastructure.Installation
{
    public partial class InstallationService
    {
        /// <summary>
        /// What the campaigns, the activity reports, the appointment charts and the PDF templates need on a fresh
        /// installation: their permissions for the administrators, the settings of the voucher codes, the three PDF
        /// templates and the English messages of the campaign pages
        /// </summary>
        protected virtual void InstallCampaignsAndReportsData()
        {
            // GetDefaultPermissions in the nested provider below supplies the mapping this call
            // installs: six permission records, all for the Administrators role and none for any
            // other role.
            _permissionService.InstallPermissions(new CampaignsAndReportsPermissionProvider());

            // SetSetting is generic, so each value keeps the C# type of its argument: false is a
            // bool, 4 is an int, and '-' is a char rather than a string.
            _settingService.SetSetting("customcampaign.vouchers.caseinsensitive", false);
            _settingService.SetSetting("customcampaign.vouchers.automatic.basesize", 4);
            _settingService.SetSetting("customcampaign.vouchers.automatic.endingsize", 4);
            // The separator is the single character '-', passed as a char literal, so any
            // replacement must also be exactly one character.
            _settingService.SetSetting("customcampaign.vouchers.automatic.separator", '-');
            // The personalized ending size is a key of its own, separate from the two automatic
            // sizes above, although all three are 4 at installation.
            _settingService.SetSetting("customcampaign.vouchers.personalized.endingsize", 4);

            // Each tuple becomes one DocumentPdfTemplate row. Name is the key, and Header is
            // '%Clinic.ContactName% - ' followed by the title, so 'Medical report' gives
            // '%Clinic.ContactName% - Medical report'. All three rows share one Footer. The %...%
            // tokens are stored as literal text, and nothing here replaces them. LastUpdatedOnUtc
            // is read from DateTime.UtcNow once per row, so the three times can differ slightly.
            var templates = EngineContext.Current.Resolve<IRepository<DocumentPdfTemplate>>();
            //plain text: under Mono a posted field that holds HTML is refused, so that HTML would make the templates uneditable
            foreach (var (name, title, body) in new[]
            {
                ("MedicalReport.Template", "Medical report", "Patient: %Patient.FullName%, born %Patient.DateOfBirth%. Consultation %Consultation.ID% of %Consultation.AppointmentDate%, %Consultation.ServiceName%. %MedicalReport.Body% %Doctor.FullName%"),
                ("MedicalDocument.Template", "Medical document", "%MedicalDocument.QuestionnaireTitle%. Patient: %Patient.FullName%. %MedicalDocument.Body% %Doctor.FullName%"),
                ("ProformaInvoice.Template", "Proforma invoice", "Proforma invoice %ProformaInvoice.No% of %ProformaInvoice.Date%. Patient: %Patient.FullName%. %Consultation.ServiceName%: %Consultation.FinalNoVatCost% + VAT %Consultation.VatCost% = %Consultation.FinalCost% %Clinic.DefaultCurrency%")
            })
                templates.Insert(new DocumentPdfTemplate
                {
                    Name = name, Header = "%Clinic.ContactName% - " + title, Body = body,
                    Footer = "%Clinic.Address% %Clinic.ContactPhone% %Clinic.URL%", LastUpdatedOnUtc = DateTime.UtcNow
                });

            // Resources here go straight through the repository, one Insert per pair.
            // InstallQuestionnairesData instead uses
            // _localizationService.InsertLocaleStringResource for its own list.
            var resources = EngineContext.Current.Resolve<IRepository<LocaleStringResource>>();
            // Every pair becomes one LocaleStringResource with LanguageId fixed at 1, so these
            // messages belong to whichever language has id 1. Keys are stored exactly as written,
            // and they mix letter cases, with 'Admin.Campaigns...' beside
            // 'admin.customcampaign...'. Limits quoted in the texts, such as 1 to 500 vouchers or
            // 3 to 6 characters, are only words here. Nothing in this method enforces or reads
            // them, so a changed rule needs its message edited by hand.
            foreach (var (name, value) in new[]
            {
                ("Admin.Campaigns.Name.Required", "The name is required."), ("Admin.Campaigns.Name.Limit", "The name has at most 100 characters."),
                ("Admin.Campaigns.Start.Date.Required", "The start date is required."), ("Admin.Campaigns.End.Date.Required", "The end date is required."),
                ("Admin.Campaigns.Unlimited.Times.Users.Not.Null", "Choose whether a user may use the campaign's vouchers any number of times."),
                ("Admin.Campaigns.All.Specialities.Not.Null", "Choose whether the campaign is for all specialities."),
                ("Admin.Campaigns.Procentual.Discount.Required", "A percentage or an amount of discount is required."),
                ("Admin.Campaigns.Valoric.Discount.Required", "An amount or a percentage of discount is required."),
                ("admin.customcampaign.alreadyexists", "A campaign with this name exists already."),
                ("admin.customcampaign.datesbeforetoday", "The start and end dates cannot be before today."),
                ("admin.customcampaign.startdateafterenddate", "The start date cannot be after the end date."),
                ("admin.customcampaign.discountcannotbe0", "Enter a discount."), ("admin.customcampaign.onlyonediscounttype", "Enter either a percentage or an amount of discount, not both."),
                ("admin.customcampaign.negativediscount", "The discount must be at least 1."), ("admin.customcampaign.generaldiscountexceeded", "A percentage of discount cannot exceed 100."),
                ("admin.customcampaign.notopicsselected", "Choose at least one topic."), ("admin.customcampaign.nodisconttopicsselected", "Each chosen topic needs a discount of at least 1."),
                ("admin.customcampaign.discountexceeded", "A topic's percentage of discount cannot exceed 100."),
                ("admin.customcampaign.topicswithoutdoctors", "Each chosen topic needs at least one specialist."),
                ("admin.customcampaign.created", "The campaign has been created."), ("Admin.Campaigns.Edit.Validation.Message", "The campaign has been updated."),
                ("admin.customcampaign.nocampaignwithid", "There is no campaign with this id."), ("customcampaign.edit.notallowed", "An ended campaign cannot be edited."),
                ("admin.customcampaign.vouchersalreadygenerated", "The campaign's vouchers have been generated already."),
                ("admin.customcampaign.generatevouchers.endedcampaign", "An ended campaign gets no vouchers."),
                ("admin.customcampaign.generatevouchers.novolume", "Enter a number of vouchers from 1 to 500."),
                ("admin.customcampaign.generatevouchers.nochosenmethod", "Choose how the codes are made."),
                ("admin.customcampaign.generatevouchers.personalizedpartialcodeerror", "The code's beginning has 3 to 6 letters or digits."),
                ("admin.customcampaign.generatevouchers.personalizedfullcodeerror", "The code has 4 to 10 characters."),
                ("admin.customcampaign.generatevouchers.usedvouchercode", "The code is used by another campaign."),
                ("admin.customcampaign.generatevouchers.success", "The vouchers have been generated."),
                ("Admin.Promotions.Campaigns.Change.Status.OutOfValidityPeriod", "The status of an ended campaign cannot be changed."),
                ("Admin.Campaigns.ActivateCampaign", "The campaign has been activated."), ("Admin.Campaigns.DeactivateCampaign", "The campaign has been deactivated."),
                ("Admin.Promotions.Campaigns.Delete.Notfound", "The campaign was not found."),
                ("Admin.Promotions.Campaigns.Delete.ValidPeriod", "A campaign cannot be deleted within its period of validity."),
                ("Admin.Promotions.Campaigns.Delete.UsedVouchers", "A campaign whose vouchers were used cannot be deleted."),
                ("Admin.CustomCampaign.Report.NoCriteria", "Enter a name, a voucher code or both dates."),
                ("Admin.CustomCampaign.Report.IncompleteCriteria", "Enter at least 3 characters of the voucher code."),
                ("Admin.PatientsReport.ConsultationStatus.Default", "All paid"), ("Admin.PatientsReport.ConsultationStatus.Unpaid", "Unpaid"),
                ("Admin.PatientsReport.ConsultationStatus.Pending", "Pending"), ("Admin.PatientsReport.ConsultationStatus.Past", "Past"),
                ("Admin.PatientsReport.ConsultationStatus.Cancelled", "Cancelled"), ("Admin.PatientsReport.ConsultationStatus.Paid", "Paid"),
                ("Admin.AppointmentsReport.AppointmentStatistics.Week", "Week"),
                ("Admin.Promotions.Campaigns.List.ApplicabilityType.General", "All specialities"),
                ("Admin.Promotions.Campaigns.List.ApplicabilityType.Selective", "Chosen topics"),
                ("Admin.Promotions.Campaigns.List.Applicabilities.All", "All applicabilities"),
                ("Admin.Promotions.Campaigns.List.Vouchersgenerated.All", "With or without vouchers"),
                ("Admin.Promotions.Campaigns.List.CampaignStatus.All", "All statuses"),
                ("Admin.CustomCampaign.Voucher.Active", "Active"), ("Admin.CustomCampaign.Voucher.Canceled", "Cancelled"),
                ("Admin.ContentManagement.DocumentPdfTemplate.Fields.Body.Required", "The body is required."),
                ("Admin.ContentManagement.DocumentPdfTemplates.Updated", "The template has been updated."),
                ("Admin.ContentManagement.DocumentPdfTemplates.Test.Error", "Enter an existing consultation and questionnaire.")
            })
                resources.Insert(new LocaleStringResource { LanguageId = 1, ResourceName = name, ResourceValue = value });
        }

        /// <summary>
        /// The permissions of the campaigns, the activity reports, the appointment charts and the PDF templates
        /// </summary>
        private class CampaignsAndReportsPermissionProvider : StandardPermissionProvider
        {
            /// <summary>
            /// Replaces the base provider's default mapping with a single entry: the Administrators
            /// role name mapped to six permission records, from ManageCustomers to
            /// ManageProformaInvoiceTemplate. Any other role that should get these records at
            /// installation has to be added as another entry in this dictionary.
            /// </summary>
            public override IDictionary<string, PermissionRecord[]> GetDefaultPermissions()
            {
                return new Dictionary<string, PermissionRecord[]>
                {
                    { SystemCustomerRoleNames.Administrators, new[] { ManageCustomers, ManageCampaigns, ManageActivityReports, ManagePDFTemplates, ManageMedicalDocTemplate, ManageProformaInvoiceTemplate } }
                };
            }
        }
    }
}
