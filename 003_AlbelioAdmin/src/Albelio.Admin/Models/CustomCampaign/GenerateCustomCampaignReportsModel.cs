/*
 * Input for generating custom campaign reports. It combines text and date filters with a
 * ReportType and options that control whether deleted campaigns are included and which campaign
 * the report covers.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomCampaign
{
    /// <summary>
    /// Represents a custom campaign generate reports model
    /// </summary>
    public class GenerateCustomCampaignReportsModel : BaseAlbelioEntityModel
    {
        #region Properties

        [AlbelioResourceDisplayName("Admin.CustomCampaign.GenerateReport.Name")]
        public string Name { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.GenerateReport.VoucherCode")]
        public string VoucherCode { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.GenerateReport.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? StartDate { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.GenerateReport.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Selects which kind of report to produce. It has no label, so it is set by the caller and
        /// not chosen through a labelled field.
        /// </summary>
        public ReportType ReportType { get; set; }
        /// <summary>
        /// Defaults to false, so deleted campaigns are excluded unless this is set.
        /// </summary>
        public bool ViewDeletedCampaigns { get; set; } = false;
        /// <summary>
        /// Nullable, so a report can run without being tied to one campaign.
        /// </summary>
        public int? CampaignId {  get; set; }
        #endregion
    }
}
