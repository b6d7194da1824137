/*
 * Validates the admin FAQ model. Both the question and the answer must be non-empty, and each has
 * its own localized message. String-length rules are then added by the base-class helper for the
 * FrequentlyAskedQuestion entity.
 */
using FluentValidation;
using Albelio.Admin.Models.FrequentlyAskedQuestions;
using Albelio.Core.Domain.FrequentlyAskedQuestions;
using Albelio.Data;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.FrequentlyAskedQuestions
{
    public class FrequentlyAskedQuestionValidator : BaseAlbelioValidator<FrequentlyAskedQuestionModel>
    {
        public FrequentlyAskedQuestionValidator(ILocalizationService localizationService, IDbContext dbContext)
        {
            RuleFor(x => x.Question).NotEmpty().WithMessage(localizationService.GetResource("Admin.FrequentlyAskedQuestion.Question.Required"));
            RuleFor(x => x.Answer).NotEmpty().WithMessage(localizationService.GetResource("Admin.FrequentlyAskedQuestion.Answer.Required"));

            // The helper receives the entity type, not the model type, together with the database
            // context.
            SetStringPropertiesMaxLength<FrequentlyAskedQuestion>(dbContext);
        }
    }
}
