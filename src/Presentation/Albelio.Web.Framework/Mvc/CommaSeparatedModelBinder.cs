/*
 * Binds a list or array parameter that is sent as one comma-separated value. It reads the raw
 * value, converts each item with the element type's TypeConverter, and builds the array; for a
 * generic collection it passes that array to the collection's constructor.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

namespace Albelio.Web.Framework.Mvc
{
    /// <summary>
    /// Binds a list (or array) from one comma-separated value, e.g. "1,3,5"
    /// </summary>
    public class CommaSeparatedModelBinder : DefaultModelBinder
    {
        public override object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var value = bindingContext.ValueProvider.GetValue(bindingContext.ModelName);
            var elementType = bindingContext.ModelType.IsArray
                ? bindingContext.ModelType.GetElementType()
                : bindingContext.ModelType.GetGenericArguments().FirstOrDefault();
            // With no value, or a model type that has neither an element type nor a generic
            // argument, binding goes to the default binder.
            if (value == null || elementType == null || value.AttemptedValue == null)
                return base.BindModel(controllerContext, bindingContext);

            var converter = TypeDescriptor.GetConverter(elementType);
            // For int[], "1, 3,,5" gives 1, 3, 5: empty items are dropped and each item is trimmed
            // before conversion.
            var items = value.AttemptedValue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => converter.ConvertFromString(x.Trim())).ToArray();
            var typed = Array.CreateInstance(elementType, items.Length);
            items.CopyTo(typed, 0);
            return bindingContext.ModelType.IsArray ? typed : Activator.CreateInstance(bindingContext.ModelType, typed);
        }
    }
}
