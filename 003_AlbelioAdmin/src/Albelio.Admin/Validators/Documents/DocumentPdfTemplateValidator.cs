/*
 * Validates the admin PDF template model, requiring a non-empty body and adding string-length
 * rules through the base-class helper.
 */
using FluentValidation;
using Albelio.Admin.Models.DocumentPdfTemplate;
using Albelio.Core.Domain.Common;
using Albelio.Data;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Documents
{
    public class DocumentPdfTemplateValidator : BaseAlbelioValidator<DocumentPdfTemplateModel>
    {
        public DocumentPdfTemplateValidator(ILocalizationService localizationService, IDbContext dbContext)
        {
            RuleFor(x => x.Body).NotEmpty().WithMessage(localizationService.GetResource("Admin.ContentManagement.DocumentPdfTemplate.Fields.Body.Required"));

            // The helper receives the DocumentPdfTemplate entity type rather than the model type,
            // together with the injected database context.
            SetStringPropertiesMaxLength<DocumentPdfTemplate>(dbContext);
        }
    }
}
