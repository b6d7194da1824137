using FluentValidation;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.ActivitiesHistory;

namespace Albelio.Web.Validators.ActivitiesHistory
{
    /// <summary>
    /// Represents a validator of the <see cref="ActivitiesHistoryItemModel"/> model.
    /// </summary>
    public class ActivitiesHistoryValidator : BaseAlbelioValidator<ActivitiesHistoryItemModel>
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivitiesHistoryValidator"/> class.
        /// </summary>
        public ActivitiesHistoryValidator(
            ILocalizationService localizationService)
        {
        }
        #endregion
    }
}
