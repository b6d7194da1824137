// Stand-in for SQL Server: one table of the JSON data context (see JsonDbContext).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Albelio.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Albelio.Stubs.Data
{
    internal interface IJsonTable
    {
        void Load();
        void Save();
        BaseEntity FindById(int id);
        IEnumerable<BaseEntity> Rows { get; }
        void Add(BaseEntity entity);
        void Remove(BaseEntity entity);
    }

    public class JsonDbSet<T> : IDbSet<T>, IJsonTable where T : BaseEntity
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new ScalarsOnlyResolver(),
            Formatting = Formatting.Indented
        });

        private readonly JsonDbContext _context;
        private readonly List<T> _rows = new List<T>();
        private readonly string _file;
        //the highest id ever handed out: as SQL Server's identity, a deleted row's id is not given again
        private int _lastId;
        //each row as last read or written, by id
        private readonly Dictionary<int, JObject> _saved = new Dictionary<int, JObject>();

        public JsonDbSet(JsonDbContext context)
        {
            _context = context;
            _file = Path.Combine(context.Folder, typeof(T).Name + ".json");
        }

        public IEnumerable<BaseEntity> Rows => _rows;

        #region Load and save

        private string IdentityFile => Path.ChangeExtension(_file, ".identity");

        public void Load()
        {
            if (File.Exists(IdentityFile))
                _lastId = int.Parse(File.ReadAllText(IdentityFile));
            if (!File.Exists(_file))
                return;
            var rows = JArray.Parse(File.ReadAllText(_file));
            foreach (JObject row in rows)
            {
                var entity = row.ToObject<T>(Serializer);
                _rows.Add(entity);
                _saved[entity.Id] = row;
                _lastId = Math.Max(_lastId, entity.Id);
                //many-to-many collections are kept as lists of ids
                foreach (var nav in Navigations.ManyToMany(typeof(T)))
                {
                    var ids = row[nav.Name]?.ToObject<int[]>() ?? new int[0];
                    var other = _context.Table(Navigations.ElementType(nav));
                    var collection = (IList)nav.GetValue(entity);
                    foreach (var id in ids)
                    {
                        var item = other.FindById(id);
                        if (item != null)
                            collection.Add(item);
                    }
                }
            }
        }

        public void Save()
        {
            var rows = new JArray();
            foreach (var entity in _rows)
            {
                Navigations.FixForeignKeys(entity);
                var row = JObject.FromObject(entity, Serializer);
                foreach (var nav in Navigations.ManyToMany(typeof(T)))
                    row[nav.Name] = new JArray(((IEnumerable)nav.GetValue(entity)).Cast<BaseEntity>().Select(e => e.Id));
                rows.Add(row);
                _saved[entity.Id] = row;
            }
            File.WriteAllText(_file, rows.ToString());
            File.WriteAllText(IdentityFile, _lastId.ToString());
        }

        public BaseEntity FindById(int id)
        {
            return _rows.FirstOrDefault(r => r.Id == id);
        }

        #endregion

        #region IDbSet

        /// <summary>
        /// Unlike EF, which gets an identity key on SaveChanges, the id is set at once and the row
        /// shows in queries before any save.
        /// </summary>
        public T Add(T entity)
        {
            lock (_context.Sync)
            {
                if (_rows.Contains(entity))
                {
                    //as EF: a saved entity added again is inserted as a new row, and its row keeps the values it was saved with
                    if (!_saved.TryGetValue(entity.Id, out var saved))
                        return entity;
                    _rows[_rows.IndexOf(entity)] = saved.ToObject<T>(Serializer);
                    entity.Id = 0;
                }
                if (entity.Id == 0)
                    entity.Id = ++_lastId;
                _lastId = Math.Max(_lastId, entity.Id);
                _rows.Add(entity);
                return entity;
            }
        }

        /// <summary>
        /// EF's Attach never inserts; here an entity not in the table is added as a new row.
        /// </summary>
        public T Attach(T entity)
        {
            lock (_context.Sync)
                return _rows.Contains(entity) ? entity : Add(entity);
        }

        void IJsonTable.Add(BaseEntity entity) => Attach((T)entity);

        void IJsonTable.Remove(BaseEntity entity) => Remove((T)entity);

        /// <summary>
        /// The row leaves the table at once, so queries stop returning it before SaveChanges,
        /// unlike EF.
        /// </summary>
        public T Remove(T entity)
        {
            lock (_context.Sync)
            {
                _rows.Remove(entity);
                _context.Deleted.Add(entity);
                Navigations.DeleteChildren(entity, _context);
            }
            return entity;
        }

        public T Create() => Activator.CreateInstance<T>();

        public TDerivedEntity Create<TDerivedEntity>() where TDerivedEntity : class, T => Activator.CreateInstance<TDerivedEntity>();

        /// <summary>
        /// Only the first key value is read; EF throws when the count of key values differs from
        /// the key's.
        /// </summary>
        public T Find(params object[] keyValues)
        {
            var id = Convert.ToInt32(keyValues[0]);
            lock (_context.Sync)
            {
                //as EF's lazy loading would: the navigation properties of the entity found are resolved
                var entity = _rows.FirstOrDefault(r => r.Id == id);
                if (entity != null)
                    Navigations.Resolve(new[] { entity }, _context);
                return entity;
            }
        }

        /// <summary>
        /// A new copy each call, so changes to it miss the set, unlike EF's Local, which stays in
        /// step with the context.
        /// </summary>
        public ObservableCollection<T> Local => new ObservableCollection<T>(_rows);

        #endregion

        #region IQueryable

        /// <summary>
        /// A query starts from a snapshot of the rows, their navigation properties resolved
        /// </summary>
        private IQueryable<T> Snapshot()
        {
            lock (_context.Sync)
            {
                var rows = _rows.ToList();
                Navigations.Resolve(rows, _context);
                return new JsonQuery<T>(rows.AsQueryable());
            }
        }

        /// <summary>
        /// As EF's AsNoTracking (which calls it): a query of copies of the rows, which changes made to them do not reach
        /// </summary>
        public IQueryable<T> AsNoTracking()
        {
            lock (_context.Sync)
            {
                var rows = _rows.Select(r => JObject.FromObject(r, Serializer).ToObject<T>(Serializer)).ToList();
                Navigations.Resolve(rows, _context);
                return new JsonQuery<T>(rows.AsQueryable());
            }
        }

        public Type ElementType => typeof(T);

        /// <summary>
        /// Rows are copied when a LINQ operator reads this while building a query, so the query
        /// sees them as they were then, not at enumeration as with EF.
        /// </summary>
        public Expression Expression => Snapshot().Expression;

        public IQueryProvider Provider => JsonQueryProvider.Instance;

        public IEnumerator<T> GetEnumerator() => Snapshot().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion

        /// <summary>
        /// Serializes the scalar properties only: navigation properties are kept by their foreign keys
        /// </summary>
        private class ScalarsOnlyResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (Navigations.IsNavigation(property.PropertyType))
                    property.Ignored = true;
                else if (member is PropertyInfo info && info.GetSetMethod(true) != null)
                    property.Writable = true;
                return property;
            }
        }
    }
}
