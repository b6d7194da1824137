using FluentValidation;

namespace Albelio.Web.Framework.Validators
{
    /// <summary>
    /// Base class of the validators of the program's models
    /// </summary>
    public abstract class BaseAlbelioValidator<T> : AbstractValidator<T> where T : class
    {
    }
}
