using System.Linq;

namespace Albelio.Admin.Extensions
{
    /// <summary>
    /// Maps entities to models and back: the ToModel and ToEntity methods of each area copy the properties
    /// that stand under the same name and type on both sides
    /// </summary>
    public static partial class MappingExtensions
    {
        public static TDestination MapTo<TSource, TDestination>(this TSource source, TDestination destination)
        {
            var targets = typeof(TDestination).GetProperties().Where(p => p.CanWrite).ToDictionary(p => p.Name);
            foreach (var property in typeof(TSource).GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                if (targets.TryGetValue(property.Name, out var target) && target.PropertyType.IsAssignableFrom(property.PropertyType))
                    target.SetValue(destination, property.GetValue(source));
            }
            return destination;
        }

        public static TDestination MapTo<TSource, TDestination>(this TSource source) where TDestination : new()
        {
            return source.MapTo(new TDestination());
        }
    }
}
