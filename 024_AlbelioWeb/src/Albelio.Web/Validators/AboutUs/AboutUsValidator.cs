using FluentValidation;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.AboutUs;

namespace Albelio.Web.Validators.AboutUs
{
    /// <summary>
    /// Represents a validator of the <see cref="AboutUsItemModel"/> model.
    /// </summary>
    public class AboutUsItemValidator : BaseAlbelioValidator<AboutUsItemModel>
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AboutUsItemValidator"/> class.
        /// </summary>
        public AboutUsItemValidator(
            ILocalizationService localizationService)
        {
        }
        #endregion
    }
}
