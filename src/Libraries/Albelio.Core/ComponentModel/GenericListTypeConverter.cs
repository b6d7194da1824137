/*
 * Turns a comma-separated string into a List of T and back, converting each element with T's own
 * type converter in the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Albelio.Core.ComponentModel
{
    /// <summary>
    /// Converts a list to and from a comma-separated string (the form a setting keeps it in)
    /// </summary>
    public class GenericListTypeConverter<T> : TypeConverter
    {
        protected readonly TypeConverter typeConverter;

        public GenericListTypeConverter()
        {
            typeConverter = TypeDescriptor.GetConverter(typeof(T));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Anything other than a string is passed to the base converter.
            if (!(value is string text))
                return base.ConvertFrom(context, culture, value);
            // "1, 2,,3" for int splits into "1", " 2" and "3", dropping the empty piece, then
            // trims and converts each one to give [1, 2, 3].
            return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(item => (T)typeConverter.ConvertFromInvariantString(item.Trim()))
                .ToList();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);
            // Null becomes an empty string, and [1, 2, 3] becomes "1,2,3" with no spaces.
            return value == null ? "" : string.Join(",", ((IEnumerable<T>)value).Select(item => typeConverter.ConvertToInvariantString(item)));
        }
    }
}
