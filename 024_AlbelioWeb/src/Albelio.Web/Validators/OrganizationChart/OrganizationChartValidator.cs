using FluentValidation;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.OrganizationChart;

namespace Albelio.Web.Validators.OrganizationChart
{
    /// <summary>
    /// Represents a validator of the <see cref="OrganizationChartItemModel"/> model.
    /// </summary>
    public class OrganizationChartValidator : BaseAlbelioValidator<OrganizationChartItemModel>
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OrganizationChartValidator"/> class.
        /// </summary>
        public OrganizationChartValidator(
            ILocalizationService localizationService)
        {
        }
        #endregion
    }
}
