// Stand-in for SQL Server: resolves navigation properties as EF would, from the foreign keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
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
        /// The foreign key of a reference navigation: the one its [ForeignKey] names, "{Navigation}Id" or "{NavigationType}Id"
        /// </summary>
        private static PropertyInfo ForeignKey(Type type, PropertyInfo navigation)
        {
            var properties = Properties(type).ToList();
            var named = navigation.GetCustomAttribute<ForeignKeyAttribute>()?.Name;
            return properties.FirstOrDefault(p => p.Name == named)
                ?? properties.FirstOrDefault(p => string.Equals(p.Name, navigation.Name + "Id", StringComparison.OrdinalIgnoreCase))
                ?? properties.FirstOrDefault(p => p.Name == navigation.PropertyType.Name + "Id");
        }

        /// <summary>
        /// The foreign key of a child to its owner: "{Owner}Id", the owner's name less a plural "s", or the key of the
        /// child's reference navigation to the owner's type
        /// </summary>
        private static PropertyInfo BackKey(Type childType, Type ownerType)
        {
            var properties = Properties(childType).ToList();
            return properties.FirstOrDefault(p => p.Name == ownerType.Name + "Id")
                ?? properties.FirstOrDefault(p => p.Name == ownerType.Name.TrimEnd('s') + "Id")
                ?? properties.Where(p => p.PropertyType == ownerType).Select(p => ForeignKey(childType, p)).FirstOrDefault(k => k != null);
        }

        private static IEnumerable<PropertyInfo> References(Type type) =>
            Properties(type).Where(p => typeof(BaseEntity).IsAssignableFrom(p.PropertyType) && p.CanWrite && ForeignKey(type, p) != null);

        /// <summary>
        /// A one-to-one navigation from the side without the key (an appointment's consultation): the other side holds
        /// the key to this one
        /// </summary>
        private static IEnumerable<PropertyInfo> InverseReferences(Type type) =>
            Properties(type).Where(p => typeof(BaseEntity).IsAssignableFrom(p.PropertyType) && p.CanWrite && ForeignKey(type, p) == null
                && BackKey(p.PropertyType, type) != null);

        private static IEnumerable<PropertyInfo> OneToMany(Type type) =>
            Properties(type).Where(p => ElementType(p) != null && BackKey(ElementType(p), type) != null);

        public static IEnumerable<PropertyInfo> ManyToMany(Type type) =>
            Properties(type).Where(p => ElementType(p) != null && BackKey(ElementType(p), type) == null);

        /// <summary>
        /// As EF's lazy loading would: every navigation reachable from the entities is resolved, each entity once.
        /// A child collection the program changed since it was loaded keeps its changes (SaveChanges saves them); one
        /// that holds its children already is not touched.
        /// </summary>
        public static void Resolve(IEnumerable<BaseEntity> entities, JsonDbContext context)
        {
            var visited = new HashSet<BaseEntity>();
            foreach (var entity in entities)
                Resolve(entity, context, visited);
        }

        private static void Resolve(BaseEntity entity, JsonDbContext context, HashSet<BaseEntity> visited)
        {
            if (!visited.Add(entity))
                return;
            var type = entity.GetType();
            foreach (var navigation in References(type))
            {
                var key = Convert.ToInt32(ForeignKey(type, navigation).GetValue(entity) ?? 0);
                var related = key == 0 ? null : context.Table(navigation.PropertyType).FindById(key);
                navigation.SetValue(entity, related);
                if (related != null)
                    Resolve(related, context, visited);
            }
            foreach (var navigation in InverseReferences(type))
            {
                var backKey = BackKey(navigation.PropertyType, type);
                var related = context.Table(navigation.PropertyType).Rows.FirstOrDefault(r => Convert.ToInt32(backKey.GetValue(r) ?? 0) == entity.Id);
                navigation.SetValue(entity, related);
                if (related != null)
                    Resolve(related, context, visited);
            }
            foreach (var navigation in OneToMany(type))
            {
                var collection = (IList)navigation.GetValue(entity);
                if (Changed(entity, navigation, collection))
                    continue;
                var backKey = BackKey(ElementType(navigation), type);
                var children = context.Table(ElementType(navigation)).Rows.Where(c => Convert.ToInt32(backKey.GetValue(c) ?? 0) == entity.Id).ToList();
                //as EF: a collection that holds its children already is left as it is (it may be being enumerated)
                if (!children.SequenceEqual(collection.Cast<BaseEntity>()))
                {
                    collection.Clear();
                    foreach (var child in children)
                        collection.Add(child);
                }
                Loaded(entity)[navigation.Name] = children;
                foreach (var child in children)
                    Resolve(child, context, visited);
            }
        }

        #region Child collections

        private static readonly ConditionalWeakTable<BaseEntity, Dictionary<string, List<BaseEntity>>> LoadedChildren =
            new ConditionalWeakTable<BaseEntity, Dictionary<string, List<BaseEntity>>>();

        private static Dictionary<string, List<BaseEntity>> Loaded(BaseEntity entity) => LoadedChildren.GetOrCreateValue(entity);

        private static bool Changed(BaseEntity entity, PropertyInfo navigation, IList collection) =>
            Loaded(entity).TryGetValue(navigation.Name, out var loaded) && !loaded.SequenceEqual(collection.Cast<BaseEntity>());

        /// <summary>
        /// As EF on SaveChanges: a child added to an owner's collection is inserted (its key to the owner set), a child
        /// taken out of a collection loaded before is deleted
        /// </summary>
        public static void SaveChildren(BaseEntity entity, JsonDbContext context)
        {
            var type = entity.GetType();
            foreach (var navigation in OneToMany(type))
            {
                var collection = (IList)navigation.GetValue(entity);
                foreach (var deleted in collection.Cast<BaseEntity>().Where(context.Deleted.Contains).ToList())
                    collection.Remove(deleted);
                var children = collection.Cast<BaseEntity>().ToList();
                var table = context.Table(ElementType(navigation));
                var backKey = BackKey(ElementType(navigation), type);
                foreach (var child in children.Where(c => c.Id == 0 || table.FindById(c.Id) != c))
                {
                    backKey.SetValue(child, Convert.ChangeType(entity.Id, Nullable.GetUnderlyingType(backKey.PropertyType) ?? backKey.PropertyType));
                    table.Add(child);
                    SaveChildren(child, context);
                }
                if (Loaded(entity).TryGetValue(navigation.Name, out var loaded))
                    foreach (var removed in loaded.Except(children).Where(c => !context.Deleted.Contains(c)))
                        table.Remove(removed);
                Loaded(entity)[navigation.Name] = children;
            }
        }

        /// <summary>
        /// As the database's cascade on delete: the children that must have an owner (a key that is not nullable) go with it
        /// </summary>
        public static void DeleteChildren(BaseEntity entity, JsonDbContext context)
        {
            var type = entity.GetType();
            foreach (var navigation in OneToMany(type))
            {
                var backKey = BackKey(ElementType(navigation), type);
                if (Nullable.GetUnderlyingType(backKey.PropertyType) != null)
                    continue;
                var table = context.Table(ElementType(navigation));
                foreach (var child in table.Rows.Where(c => Convert.ToInt32(backKey.GetValue(c)) == entity.Id).ToList())
                    table.Remove(child);
            }
        }

        #endregion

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
