/*
 * Models for the admin pages of standard vital parameters. They are the edit model, validated by
 * StandardParamValidator, with per-language copies of its texts; a flat grid row; and the list
 * page's search term. Each parameter has a name, a measure unit, a description, an optional
 * reference interval and a status flag.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.VitalParameters;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;
using System.Collections.Generic;

namespace Albelio.Admin.Models.VitalParameters
{
    [Validator(typeof(StandardParamValidator))]
    public class StandardParamModel : BaseAlbelioEntityModel, ILocalizedModel<StandardParamLocalizedModel>
    {
        /// <summary>
        /// Locales starts empty, so localized copies can be added without a null check.
        /// </summary>
        public StandardParamModel()
        {
            Locales = new List<StandardParamLocalizedModel>();
        }

        [AlbelioResourceDisplayName("Admin.Standard.Parameters.Fields.Name")]
        public string Name { get; set; }

        [AlbelioResourceDisplayName("Admin.Standard.Parameters.Fields.MeasureUnit")]
        public string MeasureUnit { get; set; }

        [AlbelioResourceDisplayName("Admin.Standard.Parameters.Fields.Description")]
        public string Description { get; set; }

        /// <summary>
        /// Both interval bounds are nullable, so either end of the range may be left unset.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Standard.Parameters.Fields.IntervalMin")]
        public decimal? IntervalMin { get; set; }

        [AlbelioResourceDisplayName("Admin.Standard.Parameters.Fields.IntervalMax")]
        public decimal? IntervalMax { get; set; }

        [AlbelioResourceDisplayName("Admin.Standard.Parameters.Fields.Status")]
        public bool Status { get; set; }

        public IList<StandardParamLocalizedModel> Locales { get; set; }
    }

    /// <summary>
    /// Translation of one parameter for the language in LanguageId; only the three texts are
    /// localized, while the interval and status are not.
    /// </summary>
    public class StandardParamLocalizedModel : ILocalizedModelLocal
    {
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.Standard.Parameters.Fields.Name")]
        public string Name { get; set; }

        [AlbelioResourceDisplayName("Admin.Standard.Parameters.Fields.MeasureUnit")]
        public string MeasureUnit { get; set; }

        [AlbelioResourceDisplayName("Admin.Standard.Parameters.Fields.Description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// Grid row that repeats the edit model's fields, without Locales or display-name attributes.
    /// </summary>
    public class StandardParamGridModel : BaseAlbelioEntityModel
    {
        public string Name { get; set; }

        public string MeasureUnit { get; set; }

        public string Description { get; set; }

        public decimal? IntervalMin { get; set; }

        public decimal? IntervalMax { get; set; }

        public bool Status { get; set; }
    }

    /// <summary>
    /// Filter of the list page; it derives from BaseAlbelioModel rather than the entity base used
    /// above.
    /// </summary>
    public class VitalParametersStandardListModel : BaseAlbelioModel
    {
        [AlbelioResourceDisplayName("Admin.Standard.Parameters.List.SearchTerm")]
        public string SearchTerm { get; set; }
    }
}
