using FluentValidation;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.Service;

namespace Albelio.Web.Validators.Service
{
    /// <summary>
    /// Represents a validator of the <see cref="ServiceItemModel"/> model.
    /// </summary>
    public class ServiceItemValidator : BaseAlbelioValidator<ServiceItemModel>
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceItemValidator"/> class.
        /// </summary>
        public ServiceItemValidator(
            ILocalizationService localizationService)
        {
        }
        #endregion
    }
}
