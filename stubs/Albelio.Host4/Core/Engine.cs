// Stand-in for the later platform version: its engine access point and helpers that the plug-ins call.
using System.ComponentModel;
using System.Globalization;

namespace Albelio.Core
{
    public static partial class CommonHelper
    {
        /// <summary>
        /// The file provider of the host, set at its start
        /// </summary>
        public static Infrastructure.IAlbelioFileProvider DefaultFileProvider { get; set; }
    }
}

namespace Albelio.Core.Infrastructure
{
    public interface IEngine
    {
        /// <summary>
        /// A service of the current request (or of the host outside a request)
        /// </summary>
        T Resolve<T>() where T : class;
    }

    public static class EngineContext
    {
        /// <summary>
        /// The engine of the running host, set at its start
        /// </summary>
        public static IEngine Current { get; set; }
    }
}

namespace Albelio.Core.ComponentModel
{
    /// <summary>
    /// Converts a list to and from its comma-separated text, so that a settings property of this type is kept as one setting
    /// </summary>
    public class GenericListTypeConverter<T> : TypeConverter
    {
        private readonly TypeConverter _typeConverter = TypeDescriptor.GetConverter(typeof(T));

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is not string text)
                return base.ConvertFrom(context, culture, value);
            return text.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(item => (T)_typeConverter.ConvertFromInvariantString(item.Trim())).ToList();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);
            return value is IEnumerable<T> items ? string.Join(",", items.Select(item => _typeConverter.ConvertToInvariantString(item))) : string.Empty;
        }
    }
}
