using System;
using FluentValidation;
using FluentValidation.Attributes;
using Albelio.Core.Infrastructure;

namespace Albelio.Web.Framework.Validators
{
    /// <summary>
    /// Makes the validator a model names with [Validator], its constructor's dependencies resolved from the container
    /// </summary>
    public class AlbelioValidatorFactory : ValidatorFactoryBase
    {
        public override IValidator CreateInstance(Type validatorType)
        {
            var modelType = validatorType.GetGenericArguments()[0];
            var attribute = (ValidatorAttribute)Attribute.GetCustomAttribute(modelType, typeof(ValidatorAttribute));
            if (attribute?.ValidatorType == null)
                return null;
            return (IValidator)EngineContext.Current.ContainerManager.ResolveUnregistered(attribute.ValidatorType);
        }
    }
}
