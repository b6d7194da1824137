// Stand-in for FluentValidation.Mvc5 (not served): the MVC 5 hook that runs a model's validator when the model
// is bound, its failures going into ModelState under the properties' names.
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace FluentValidation.Mvc
{
    public class FluentValidationModelValidatorProvider : ModelValidatorProvider
    {
        private readonly IValidatorFactory _validatorFactory;

        public FluentValidationModelValidatorProvider(IValidatorFactory validatorFactory)
        {
            _validatorFactory = validatorFactory;
        }

        public override IEnumerable<ModelValidator> GetValidators(ModelMetadata metadata, ControllerContext context)
        {
            //the model's own validator, for the model bound (its properties are validated by it)
            if (metadata.ContainerType != null)
                yield break;
            var validator = _validatorFactory.GetValidator(metadata.ModelType);
            if (validator != null)
                yield return new FluentValidationModelValidator(metadata, context, validator);
        }

        private class FluentValidationModelValidator : ModelValidator
        {
            private readonly IValidator _validator;

            public FluentValidationModelValidator(ModelMetadata metadata, ControllerContext context, IValidator validator)
                : base(metadata, context)
            {
                _validator = validator;
            }

            public override IEnumerable<ModelValidationResult> Validate(object container)
            {
                if (Metadata.Model == null)
                    return Enumerable.Empty<ModelValidationResult>();
                var context = new ValidationContext<object>(Metadata.Model);
                return _validator.Validate(context).Errors
                    .Select(e => new ModelValidationResult { MemberName = e.PropertyName, Message = e.ErrorMessage });
            }
        }
    }
}
