/*
 * One row of a per-user campaign report, linking a voucher use to the customer, the consultation
 * status, the doctor or topic, and the costs of that use.
 */
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomCampaign
{
    public class CustomCampaignUsersReportModel : BaseAlbelioEntityModel
    {
        public string CampaignName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string UserFullName { get; set; }
        public string UserEmail { get; set; }
        public string VoucherCode {  get; set; }
        public string UsedAtDate {  get; set; }
        public string ConsultationStatus {  get; set; }
        public string DoctorTreatmentCourse {  get; set; }
        public string DoctorName { get; set; }
        public string OnlineNuritionistTopic { get; set; }
        /// <summary>
        /// All cost fields are stored values; none of them, including DiscountPercentage, is
        /// computed inside this model.
        /// </summary>
        public decimal InitialCost { get; set; }
        public decimal Discount { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal FinalCost { get; set; }

    }
}
