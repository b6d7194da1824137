using FluentValidation;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.Recruitment;

namespace Albelio.Web.Validators.Recruitment
{
    /// <summary>
    /// Represents a validator of the <see cref="RecruitmentItemModel"/> model.
    /// </summary>
    public class RecruitmentItemValidator : BaseAlbelioValidator<RecruitmentItemModel>
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RecruitmentItemValidator"/> class.
        /// </summary>
        public RecruitmentItemValidator(
            ILocalizationService localizationService)
        {
        }
        #endregion
    }
}
