/*
 * Filter form for a report of patients by diagnosis, with an optional date range, a multi-select
 * of diagnosis ids, and the options offered for that multi-select.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Customers
{
    public class PatientsByDiagnosesModel : BaseAlbelioModel
    {
        #region Ctor

        /// <summary>
        /// Both lists are created empty, so binding and the multi-select view start from non-null
        /// collections.
        /// </summary>
        public PatientsByDiagnosesModel()
        {
            SearchPatientsDiagnosesIds = new List<int>();
            AvailablePatientsDiagnoses = new List<SelectListItem>();
        }

        #endregion

        /// <summary>
        /// The date bounds are nullable, so an unset bound stays null. This model does not check
        /// that the start comes before the end.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.PatientsDiagnoses.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? SearchStartDate { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.PatientsDiagnoses.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? SearchEndDate { get; set; }

        /// <summary>
        /// The ids chosen in the multi-select are matched against the Value strings of
        /// AvailablePatientsDiagnoses.
        /// </summary>
        [UIHint("MultiSelect")]
        [AlbelioResourceDisplayName("Admin.Customers.List.PatientsDiagnoses")]
        public IList<int> SearchPatientsDiagnosesIds { get; set; }

        public IList<SelectListItem> AvailablePatientsDiagnoses { get; set; }
    }
}
