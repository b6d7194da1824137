using FluentValidation;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.Introduction;

namespace Albelio.Web.Validators.Introduction
{
    /// <summary>
    /// Represents a validator of the <see cref="IntroductionItemModel"/> model.
    /// </summary>
    public class IntroductionItemValidator : BaseAlbelioValidator<IntroductionItemModel>
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="IntroductionItemValidator"/> class.
        /// </summary>
        public IntroductionItemValidator(
            ILocalizationService localizationService)
        {
        }
        #endregion
    }
}
