using FluentValidation;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.Strategy;

namespace Albelio.Web.Validators.Strategy
{
    /// <summary>
    /// Represents a validator of the <see cref="StrategyItemModel"/> model.
    /// </summary>
    public class StrategyItemValidator : BaseAlbelioValidator<StrategyItemModel>
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StrategyItemValidator"/> class.
        /// </summary>
        public StrategyItemValidator(
            ILocalizationService localizationService)
        {
        }
        #endregion
    }
}
