// Stand-in for SQL Server behind IDbContext: every table is held in memory and kept as a JSON file
// (App_Data/Data/<Entity>.json), read on first use and written on SaveChanges. It does what the database
// and EF do for the program's queries: ids on insert, navigation properties resolved from their foreign
// keys (and the children added to or taken out of a collection), many-to-many collections kept as id lists,
// DbFunctions evaluated in memory, text compared case-insensitively as by SQL Server's default collation.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using Albelio.Core;
using Albelio.Data;

namespace Albelio.Stubs.Data
{
    public class JsonDbContext : IDbContext
    {
        private readonly Dictionary<Type, IJsonTable> _tables = new Dictionary<Type, IJsonTable>();

        public JsonDbContext(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
        }

        public string Folder { get; }

        internal object Sync { get; } = new object();

        /// <summary>
        /// The rows deleted: as EF's relationship fixup, they are no longer children of an owner
        /// </summary>
        internal HashSet<BaseEntity> Deleted { get; } = new HashSet<BaseEntity>();

        public IDbSet<TEntity> Set<TEntity>() where TEntity : BaseEntity
        {
            return (IDbSet<TEntity>)Table(typeof(TEntity));
        }

        internal IJsonTable Table(Type entityType)
        {
            lock (Sync)
            {
                if (!_tables.TryGetValue(entityType, out var table))
                {
                    table = (IJsonTable)Activator.CreateInstance(typeof(JsonDbSet<>).MakeGenericType(entityType), this);
                    _tables[entityType] = table;
                    table.Load();
                }
                return table;
            }
        }

        /// <summary>
        /// The JSON files have no schema: no column has a maximum length
        /// </summary>
        public IDictionary<string, int> GetColumnsMaxLength(string entityTypeName, params string[] columnNames)
        {
            return new Dictionary<string, int>();
        }

        public int SaveChanges()
        {
            lock (Sync)
            {
                foreach (var table in _tables.Values.ToList())
                    foreach (var row in table.Rows.ToList())
                        Navigations.SaveChildren(row, this);
                foreach (var table in _tables.Values.ToList())
                    table.Save();
                return _tables.Count;
            }
        }
    }
}
