/*
 * LINQ to SQL mapping and data access for garment sizes and their links to catalog categories.
 * SizeDataContext exposes the two mapped tables, and Size and Size_Category_Mapping are the row
 * entities, each setter raising change notifications. SizeService opens a fresh context for each
 * call, using a connection string loaded once in its constructor. Entities it returns belong to a
 * disposed context, so changes are saved through Update, which reloads the row by Id and copies
 * values onto it. Category mappings are replaced per category by deleting and then inserting.
 */
using Albelio.Services.Catalog;
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;


namespace Albelio.Services.Fenmetor.Size
{
    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name = "peg_db")]
    public class SizeDataContext : System.Data.Linq.DataContext
    {

        /// <summary>
        /// One attribute mapping source is shared by every context built with the shorter
        /// constructors, so the mapping attributes are read once rather than for each instance.
        /// </summary>
        private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

        public SizeDataContext(string connection) :
                base(connection, mappingSource)
        {
        }

        public SizeDataContext(System.Data.IDbConnection connection) :
                base(connection, mappingSource)
        {
        }

        public SizeDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) :
                base(connection, mappingSource)
        {
        }

        public SizeDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) :
                base(connection, mappingSource)
        {
        }

        public System.Data.Linq.Table<Size> Sizes
        {
            get
            {
                return this.GetTable<Size>();
            }
        }

        public System.Data.Linq.Table<Size_Category_Mapping> Size_Category_Mappings
        {
            get
            {
                return this.GetTable<Size_Category_Mapping>();
            }
        }
    }

    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Size")]
    public class Size : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// A single event-args instance with an empty property name, reused for every
        /// PropertyChanging notification.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _Id;

        private System.Nullable<int> _Type;

        private string _Size1;

        private string _Bust;

        private string _Waist;

        private string _Hip;

        private System.Nullable<bool> _Published;

        public Size()
        {
        }

        /// <summary>
        /// Identity column: the database assigns the value on insert and AutoSync.OnInsert copies
        /// it back, so after SizeService.Insert the passed entity's Id holds the new key.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Setters notify only when the value actually changes. PropertyChanging is raised
                // before the field is written and PropertyChanged after it, which lets the
                // DataContext track which rows need an UPDATE.
                if ((this._Id != value))
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Type", DbType = "Int")]
        public System.Nullable<int> Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                if ((this._Type != value))
                {
                    this.SendPropertyChanging();
                    this._Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Maps the column named Size; the property is Size1 because a member cannot have the same
        /// name as its enclosing class.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "Size", Storage = "_Size1", DbType = "VarChar(50)")]
        public string Size1
        {
            get
            {
                return this._Size1;
            }
            set
            {
                if ((this._Size1 != value))
                {
                    this.SendPropertyChanging();
                    this._Size1 = value;
                    this.SendPropertyChanged("Size1");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Bust", DbType = "VarChar(50)")]
        public string Bust
        {
            get
            {
                return this._Bust;
            }
            set
            {
                if ((this._Bust != value))
                {
                    this.SendPropertyChanging();
                    this._Bust = value;
                    this.SendPropertyChanged("Bust");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Waist", DbType = "VarChar(50)")]
        public string Waist
        {
            get
            {
                return this._Waist;
            }
            set
            {
                if ((this._Waist != value))
                {
                    this.SendPropertyChanging();
                    this._Waist = value;
                    this.SendPropertyChanged("Waist");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Hip", DbType = "VarChar(50)")]
        public string Hip
        {
            get
            {
                return this._Hip;
            }
            set
            {
                if ((this._Hip != value))
                {
                    this.SendPropertyChanging();
                    this._Hip = value;
                    this.SendPropertyChanged("Hip");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Published", DbType = "Bit")]
        public System.Nullable<bool> Published
        {
            get
            {
                return this._Published;
            }
            set
            {
                System.Nullable<bool> oldValue = this._Published;
                System.Nullable<bool> newValue = value;
                // Nullable values are compared on both value and presence, so null and false
                // differ. Going from null to false gives equal defaults (false == false), but
                // HasValue differs, so the change is still raised.
                bool unchanged = (oldValue.GetValueOrDefault() == newValue.GetValueOrDefault()) && oldValue.HasValue == newValue.HasValue;

                if (!unchanged)
                {
                    this.SendPropertyChanging();
                    this._Published = value;
                    this.SendPropertyChanged("Published");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is null when nothing has subscribed, hence the check before raising it.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Size_Category_Mapping")]
    public class Size_Category_Mapping : INotifyPropertyChanging, INotifyPropertyChanged
    {

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _SizeId;

        private int _CategoryId;

        public Size_Category_Mapping()
        {
        }

        /// <summary>
        /// SizeId and CategoryId together form the primary key, so the context identifies a mapping
        /// row by the pair.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_SizeId", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int SizeId
        {
            get
            {
                return this._SizeId;
            }
            set
            {
                if ((this._SizeId != value))
                {
                    this.SendPropertyChanging();
                    this._SizeId = value;
                    this.SendPropertyChanged("SizeId");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_CategoryId", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int CategoryId
        {
            get
            {
                return this._CategoryId;
            }
            set
            {
                if ((this._CategoryId != value))
                {
                    this.SendPropertyChanging();
                    this._CategoryId = value;
                    this.SendPropertyChanged("CategoryId");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }


    public class SizeService : ISizeService
    {
        string connString = null;
        public SizeService()
        {
            //using connection string from albelioCommerce 
            //instead of define it on each datacontext
            connString = new Albelio.Core.Data.DataSettingsManager().LoadSettings().DataConnectionString;
        }

        /// <summary>
        /// A published value below zero returns rows whose Published is false, above zero returns
        /// rows where it is true, and zero (the default) applies no filter. Results sort by Size1
        /// ascending, with ties broken by highest Id first. They are materialized with ToList while
        /// the context is still open, because the query is deferred until then.
        /// </summary>
        public System.Collections.Generic.IList<Size> GetSize(int published=0)
        {
            using (SizeDataContext eManager = new SizeDataContext(this.connString))
            {
                var coll = eManager.Sizes.AsQueryable();
                if(published < 0) 
                    coll = coll.Where(c => c.Published == false);
                else if(published > 0)
                    coll = coll.Where(c => c.Published == true);
                coll = coll.OrderBy(c => c.Size1).ThenByDescending(c => c.Id);
                return coll.ToList();
            }
        }

        public Size GetById(int id)
        {
            using (SizeDataContext eManager = new SizeDataContext(this.connString))
            {
                // Returns null when no row has that Id.
                return eManager.Sizes.FirstOrDefault(e => e.Id.Equals(id));
            }
        }

        public void Insert(Size entity)
        {
            using (SizeDataContext eManager = new SizeDataContext(this.connString))
            {
                // The entity is attached to this short-lived context and written by one
                // SubmitChanges.
                eManager.Sizes.InsertOnSubmit(entity);
                eManager.SubmitChanges();
            }
        }

        public int Update(Size entity)
        {            
            using (SizeDataContext eManager = new SizeDataContext(this.connString))
            {
                // Loads the tracked row so that the assignments below are detected and written by
                // SubmitChanges; the passed entity itself is never attached.
                Size existingEntity = eManager.Sizes.FirstOrDefault(e => e.Id.Equals(entity.Id));

                // Returns 0 when no row matches and 1 after saving.
                if (existingEntity == null) return 0;

                // Type and Published are copied only when the incoming value is non-null, so
                // passing null keeps the stored value. Size1, Bust, Waist and Hip are always
                // overwritten, including with null.
                if(entity.Type.HasValue)
                    existingEntity.Type = entity.Type;

                existingEntity.Size1 = entity.Size1;
                existingEntity.Bust = entity.Bust;
                existingEntity.Waist = entity.Waist;
                existingEntity.Hip = entity.Hip;

                if (entity.Published.HasValue)
                    existingEntity.Published = entity.Published;

                eManager.SubmitChanges();
                return 1;
            }            
        }

        public void Delete(int id)
        {

            using (SizeDataContext eManager = new SizeDataContext(this.connString))
            {
                // Loads the row into this context because DeleteOnSubmit needs an entity that this
                // context tracks; a row with the id is expected to exist.
                Size existingEntity = eManager.Sizes.FirstOrDefault(e => e.Id.Equals(id));

                eManager.Sizes.DeleteOnSubmit(existingEntity);
                eManager.SubmitChanges();
            }
        }

        #region mapping
        /// <summary>
        /// Materialized before the context closes.
        /// </summary>
        public System.Collections.Generic.IList<Size_Category_Mapping> GetSizeMapping(int catid)
        {
            using (SizeDataContext eManager = new SizeDataContext(this.connString))
            {
                return eManager.Size_Category_Mappings.Where(c => c.CategoryId.Equals(catid)).ToList();
            }
        }

        public void InsertSizeMapping(System.Collections.Generic.List<Size_Category_Mapping> entities)
        {
            using (SizeDataContext eManager = new SizeDataContext(this.connString))
            {
                // All entities are inserted by a single SubmitChanges; the context keys each one
                // by its SizeId and CategoryId pair.
                eManager.Size_Category_Mappings.InsertAllOnSubmit(entities);
                eManager.SubmitChanges();
            }
        }

        public int UpdateSizeMapping(System.Collections.Generic.List<Size_Category_Mapping> entities)
        {
            using (SizeDataContext eManager = new SizeDataContext(this.connString))
            {

                // The category is taken from the first entity, so the list needs at least one
                // item, and all items are expected to share that category; only that category's
                // old mappings are removed. Delete and insert each open their own context and
                // submit separately, so if the insert fails the category is left with no mappings.
                int catid = entities[0].CategoryId;
                DeleteSizeMapping(catid);
                InsertSizeMapping(entities);

                return 1;

            }
        }

        public void DeleteSizeMapping(int catid)
        {
            using (SizeDataContext eManager = new SizeDataContext(this.connString))
            {
                // DeleteAllOnSubmit enumerates the query, loading each matching row, and
                // SubmitChanges then deletes them; a category with no mappings changes nothing.
                IQueryable<Size_Category_Mapping> coll = eManager.Size_Category_Mappings.Where(e => e.CategoryId.Equals(catid));
                eManager.Size_Category_Mappings.DeleteAllOnSubmit(coll);
                eManager.SubmitChanges();
            }
        }
        #endregion mapping

    }
}
