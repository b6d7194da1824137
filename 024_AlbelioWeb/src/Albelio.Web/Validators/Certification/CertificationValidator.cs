using FluentValidation;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.Certification;

namespace Albelio.Web.Validators.Certification
{
    /// <summary>
    /// Represents a validator of the <see cref="CertificationItemModel"/> model.
    /// </summary>
    public class CertificationValidator : BaseAlbelioValidator<CertificationItemModel>
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CertificationValidator"/> class.
        /// </summary>
        public CertificationValidator(
            ILocalizationService localizationService)
        {
        }
        #endregion
    }
}
