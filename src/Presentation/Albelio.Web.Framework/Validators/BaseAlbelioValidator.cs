using FluentValidation;

namespace Albelio.Web.Framework.Validators
{
    /// <summary>
    /// Base class of the models' validators
    /// </summary>
    public abstract class BaseAlbelioValidator<T> : AbstractValidator<T> where T : class
    {
    }
}
