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
        /// A length rule for each string property of the model that the entity's column limits
        /// </summary>
        protected virtual void SetStringPropertiesMaxLength<TObject>(IDbContext dbContext)
        {
            if (dbContext == null)
                return;

            var names = typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string)).Select(p => p.Name).ToArray();
            foreach (var column in dbContext.GetColumnsMaxLength(typeof(TObject).Name, names))
            {
                var model = Expression.Parameter(typeof(T));
                RuleFor(Expression.Lambda<Func<T, string>>(Expression.Property(model, column.Key), model)).Length(0, column.Value);
            }
        }
    }
}
