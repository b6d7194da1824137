using System;
using System.Linq;
using System.Linq.Expressions;
using Albelio.Data;
using FluentValidation;

namespace Albelio.Web.Framework.Validators
{
    /// <summary>
    /// Base class of the models' validators
    /// </summary>
    public abstract class BaseAlbelioValidator<T> : AbstractValidator<T> where T : class
    {
        /// <summary>
        /// Limits the model's string properties to the maximum lengths of the entity's same-named columns
        /// </summary>
        protected virtual void SetStringPropertiesMaxLength<TObject>(IDbContext dbContext, params string[] filterPropertyNames)
        {
            if (dbContext == null)
                return;

            var names = typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string) && !filterPropertyNames.Contains(p.Name))
                .Select(p => p.Name).ToArray();
            foreach (var column in dbContext.GetColumnsMaxLength(typeof(TObject).Name, names))
            {
                var model = Expression.Parameter(typeof(T));
                RuleFor(Expression.Lambda<Func<T, string>>(Expression.Property(model, column.Key), model)).Length(0, column.Value);
            }
        }
    }
}
