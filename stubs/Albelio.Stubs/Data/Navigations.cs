// Stand-in for SQL Server: resolves navigation properties as EF would, from the foreign keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Albelio.Core;

namespace Albelio.Stubs.Data
{
    internal static class Navigations
    {
        public static bool IsNavigation(Type type) =>
            typeof(BaseEntity).IsAssignableFrom(type) || ElementType(type) != null;

        public static Type ElementType(PropertyInfo property) => ElementType(property.PropertyType);

        private static Type ElementType(Type type)
        {
            if (!type.IsGenericType || !typeof(IEnumerable).IsAssignableFrom(type))
                return null;
            var element = type.GetGenericArguments()[0];
            return typeof(BaseEntity).IsAssignableFrom(element) ? element : null;
        }

        private static IEnumerable<PropertyInfo> Properties(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0);

        /// <summary>
        /// The foreign key of a reference navigation: "{Navigation}Id" or "{NavigationType}Id"
        /// </summary>
        private static PropertyInfo ForeignKey(Type type, PropertyInfo navigation)
        {
            var properties = Properties(type).ToList();
            return properties.FirstOrDefault(p => p.Name == navigation.Name + "Id")
                ?? properties.FirstOrDefault(p => p.Name == navigation.PropertyType.Name + "Id");
        }

        /// <summary>
        /// The foreign key of a child to its owner: "{Owner}Id", or the owner's name less a plural "s"
        /// </summary>
        private static PropertyInfo BackKey(Type childType, Type ownerType)
        {
            var properties = Properties(childType).ToList();
            return properties.FirstOrDefault(p => p.Name == ownerType.Name + "Id")
                ?? properties.FirstOrDefault(p => p.Name == ownerType.Name.TrimEnd('s') + "Id");
        }

        private static IEnumerable<PropertyInfo> References(Type type) =>
            Properties(type).Where(p => typeof(BaseEntity).IsAssignableFrom(p.PropertyType) && p.CanWrite && ForeignKey(type, p) != null);

        private static IEnumerable<PropertyInfo> OneToMany(Type type) =>
            Properties(type).Where(p => ElementType(p) != null && BackKey(ElementType(p), type) != null);

        public static IEnumerable<PropertyInfo> ManyToMany(Type type) =>
            Properties(type).Where(p => ElementType(p) != null && BackKey(ElementType(p), type) == null);

        public static void Resolve(BaseEntity entity, JsonDbContext context, bool withChildren = true, int depth = 3)
        {
            var type = entity.GetType();
            foreach (var navigation in References(type))
            {
                var key = Convert.ToInt32(ForeignKey(type, navigation).GetValue(entity) ?? 0);
                var related = key == 0 ? null : context.Table(navigation.PropertyType).FindById(key);
                //as lazy loading: the references of the referenced entity too (a few levels deep)
                if (related != null && depth > 1)
                    Resolve(related, context, false, depth - 1);
                navigation.SetValue(entity, related);
            }
            foreach (var navigation in withChildren ? OneToMany(type) : Enumerable.Empty<PropertyInfo>())
            {
                var elementType = ElementType(navigation);
                var backKey = BackKey(elementType, type);
                var collection = (IList)navigation.GetValue(entity);
                collection.Clear();
                foreach (var child in context.Table(elementType).Rows.Where(c => Convert.ToInt32(backKey.GetValue(c) ?? 0) == entity.Id).ToList())
                {
                    Resolve(child, context, false);
                    collection.Add(child);
                }
            }
        }

        /// <summary>
        /// As EF on SaveChanges: a reference navigation that was set gives its id to the foreign key
        /// </summary>
        public static void FixForeignKeys(BaseEntity entity)
        {
            var type = entity.GetType();
            foreach (var navigation in References(type))
            {
                if (navigation.GetValue(entity) is BaseEntity related && related.Id != 0)
                {
                    var key = ForeignKey(type, navigation);
                    key.SetValue(entity, Convert.ChangeType(related.Id, Nullable.GetUnderlyingType(key.PropertyType) ?? key.PropertyType));
                }
            }
        }
    }
}
