// Stand-in for the [Validator] attribute of FluentValidation <= 8 (not served; the served FluentValidation 9
// no longer has it): names the validator class of a model.
using System;

namespace FluentValidation.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class ValidatorAttribute : Attribute
    {
        public ValidatorAttribute(Type validatorType)
        {
            ValidatorType = validatorType;
        }

        public Type ValidatorType { get; private set; }
    }
}
