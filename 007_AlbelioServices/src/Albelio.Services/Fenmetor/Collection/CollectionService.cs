/*
 * Stores collections and their items in SQL Server through LINQ to SQL. CollectionItem maps rows
 * of dbo.CollectionItem and raises change events from its setters. CollectionService lists, looks
 * up, inserts, updates and deletes both collections and items. Each service method opens its own
 * CollectionDataContext on a connection string read once in the constructor, and disposes it
 * before returning, so returned entities are no longer tracked. For that reason, updates reload
 * the stored row by Id in a fresh context and copy the caller's fields onto it before
 * SubmitChanges, instead of attaching the caller's object.
 */
using Albelio.Core.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Linq;
using Table = System.Data.Linq.Mapping.TableAttribute;
using Column = System.Data.Linq.Mapping.ColumnAttribute;

namespace Albelio.Services.Fenmetor.Collection
{
    /// <summary>
    /// Entity for one row of dbo.CollectionItem. Every setter follows one pattern: when the new
    /// value differs, it raises PropertyChanging, stores the value, then raises PropertyChanged
    /// with the property name, so a DataContext can tell which entities became dirty. Assigning an
    /// equal value raises nothing.
    /// </summary>
    [System.Data.Linq.Mapping.TableAttribute(Name = "dbo.CollectionItem")]
    public class CollectionItem : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private int _Id;

        private int _CollectionId;

        private int? _Category;

        private string _SystemName;

        private string _MetaKeywords;

        private string _MetaDescription;

        private string _MetaTitle;

        private string _Name;

        private string _Title;

        private string _Body;

        private string _Description;

        private int _DisplayOrder;

        private bool? _Published;

        private int? _PictureId;

        private DateTime _SubmittedDate;

        public CollectionItem()
        {
        }

        /// <summary>
        /// Identity column filled by the database. AutoSync.OnInsert makes LINQ to SQL write the
        /// generated value back into Id once SubmitChanges inserts the row, so Id is only
        /// meaningful after that call.
        /// </summary>
        [System.Data.Linq.Mapping.Column(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Also part of the primary key, so the entity key is the pair (Id, CollectionId).
        /// UpdateCollectionItem never copies this field, so an item stays in the collection it was
        /// inserted into.
        /// </summary>
        [System.Data.Linq.Mapping.Column(Storage = "_CollectionId", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int CollectionId
        {
            get
            {
                return this._CollectionId;
            }
            set
            {
                if ((this._CollectionId != value))
                {
                    this.SendPropertyChanging();
                    this._CollectionId = value;
                    this.SendPropertyChanged("CollectionId");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_Category", DbType = "Int")]
        public int? Category
        {
            get
            {
                return this._Category;
            }
            set
            {
                if ((this._Category != value))
                {
                    this.SendPropertyChanging();
                    this._Category = value;
                    this.SendPropertyChanged("Category");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_SystemName", DbType = "NVarChar(MAX)")]
        public string SystemName
        {
            get
            {
                return this._SystemName;
            }
            set
            {
                if ((this._SystemName != value))
                {
                    this.SendPropertyChanging();
                    this._SystemName = value;
                    this.SendPropertyChanged("SystemName");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_MetaKeywords", DbType = "NVarChar(MAX)")]
        public string MetaKeywords
        {
            get
            {
                return this._MetaKeywords;
            }
            set
            {
                if ((this._MetaKeywords != value))
                {
                    this.SendPropertyChanging();
                    this._MetaKeywords = value;
                    this.SendPropertyChanged("MetaKeywords");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_MetaDescription", DbType = "NVarChar(MAX)")]
        public string MetaDescription
        {
            get
            {
                return this._MetaDescription;
            }
            set
            {
                if ((this._MetaDescription != value))
                {
                    this.SendPropertyChanging();
                    this._MetaDescription = value;
                    this.SendPropertyChanged("MetaDescription");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_MetaTitle", DbType = "NVarChar(MAX)")]
        public string MetaTitle
        {
            get
            {
                return this._MetaTitle;
            }
            set
            {
                if ((this._MetaTitle != value))
                {
                    this.SendPropertyChanging();
                    this._MetaTitle = value;
                    this.SendPropertyChanged("MetaTitle");
                }
            }
        }

        /// <summary>
        /// Unlike the other text columns, this is non-Unicode VarChar limited to 50 characters.
        /// </summary>
        [System.Data.Linq.Mapping.Column(Storage = "_Name", DbType = "VarChar(50)")]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                if ((this._Name != value))
                {
                    this.SendPropertyChanging();
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_Title", DbType = "NVarChar(MAX)")]
        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                if ((this._Title != value))
                {
                    this.SendPropertyChanging();
                    this._Title = value;
                    this.SendPropertyChanged("Title");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_Body", DbType = "NVarChar(MAX)")]
        public string Body
        {
            get
            {
                return this._Body;
            }
            set
            {
                if ((this._Body != value))
                {
                    this.SendPropertyChanging();
                    this._Body = value;
                    this.SendPropertyChanged("Body");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_Description", DbType = "NVarChar(MAX)")]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                if ((this._Description != value))
                {
                    this.SendPropertyChanging();
                    this._Description = value;
                    this.SendPropertyChanged("Description");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_DisplayOrder", DbType = "Int NOT NULL")]
        public int DisplayOrder
        {
            get
            {
                return this._DisplayOrder;
            }
            set
            {
                if ((this._DisplayOrder != value))
                {
                    this.SendPropertyChanging();
                    this._DisplayOrder = value;
                    this.SendPropertyChanged("DisplayOrder");
                }
            }
        }

        /// <summary>
        /// Nullable bit. When GetCollectionItems is given a published filter it matches only rows
        /// holding true or false, so items with null here appear only when no filter is passed.
        /// </summary>
        [System.Data.Linq.Mapping.Column(Storage = "_Published", DbType = "Bit")]
        public bool? Published
        {
            get
            {
                return this._Published;
            }
            set
            {
                if ((this._Published != value))
                {
                    this.SendPropertyChanging();
                    this._Published = value;
                    this.SendPropertyChanged("Published");
                }
            }
        }

        [System.Data.Linq.Mapping.Column(Storage = "_PictureId", DbType = "Int")]
        public int? PictureId
        {
            get
            {
                return this._PictureId;
            }
            set
            {
                if ((this._PictureId != value))
                {
                    this.SendPropertyChanging();
                    this._PictureId = value;
                    this.SendPropertyChanged("PictureId");
                }
            }
        }

        /// <summary>
        /// The smalldatetime range starts at 1900-01-01 and has minute precision, so an unset
        /// DateTime (year 1) cannot be stored. Both insert methods overwrite this value with the
        /// current local time before submitting.
        /// </summary>
        [System.Data.Linq.Mapping.Column(Storage = "_SubmittedDate", DbType = "SmallDateTime NOT NULL")]
        public System.DateTime SubmittedDate
        {
            get
            {
                return this._SubmittedDate;
            }
            set
            {
                if ((this._SubmittedDate != value))
                {
                    this.SendPropertyChanging();
                    this._SubmittedDate = value;
                    this.SendPropertyChanged("SubmittedDate");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends the shared emptyChangingEventArgs, whose property name is empty: listeners learn
        /// that a change is about to happen, not which property it affects.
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

        /// <summary>
        /// A single static instance is reused for every PropertyChanging event raised by any
        /// CollectionItem, so no arguments object is allocated per change.
        /// </summary>
        static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }


    public class CollectionService : ICollectionService
    {
        /// <summary>
        /// Read once in the constructor and used to open a new data context in every method.
        /// </summary>
        string connString;

        public CollectionService()
        {
            // Settings load once per service instance, so a changed connection string only affects
            // services created afterward.
            connString = new DataSettingsManager().LoadSettings().DataConnectionString;
        }

        #region Collection

        /// <summary>
        /// The published argument selects the filter: negative keeps only rows with Published
        /// false, positive only rows with Published true, and 0 (the default) applies no filter.
        /// For example, -1 lists unpublished collections.
        /// </summary>
        public IList<Collection> GetCollections(int published = 0)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                IQueryable<Collection> collections = db.Collections;

                if (published < 0)
                    collections = collections.Where(c => c.Published == false);
                else if (published > 0)
                    collections = collections.Where(c => c.Published == true);

                // Sorts ascending by DisplayOrder, and among equal orders puts the newest first.
                // For example, orders 1, 1, 2 submitted on days 3, 5 and 1 come out as day 5, day
                // 3, day 1.
                collections = collections.OrderBy(c => c.DisplayOrder).ThenByDescending(c => c.SubmittedDate);

                // ToList runs the query while the context is still open. A deferred query returned
                // from here would execute against a disposed context.
                return collections.ToList();
            }
        }

        public Collection GetBySystemName(string systemname)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                // Lower-cases both sides, so "Summer" and "SUMMER" match. Returns the first match,
                // or null when none exists.
                return db.Collections.FirstOrDefault(e => e.SystemName.ToLower() == systemname.ToLower());
            }
        }

        public Collection GetById(int id)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                return db.Collections.FirstOrDefault(e => e.Id.Equals(id));
            }
        }

        public void InsertCollection(Collection collection)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                // Overwrites any SubmittedDate the caller set with the local time at insert.
                collection.SubmittedDate = DateTime.Now;
                db.Collections.InsertOnSubmit(collection);
                db.SubmitChanges();
            }
        }

        public int UpdateCollection(Collection collection)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                // The caller's object is detached, so the stored row is loaded into this context
                // to be tracked and changed.
                var _collection = db.Collections.FirstOrDefault(e => e.Id.Equals(collection.Id));

                // Returns 0 when no row has that Id and 1 after a successful save, so callers can
                // distinguish a missing record.
                if (_collection == null) return 0;

                // Every field except Title is copied even when null, so null values clear the
                // stored ones. Id and SubmittedDate are never changed here.
                _collection.MetaDescription = collection.MetaDescription;
                _collection.MetaKeywords = collection.MetaKeywords;
                _collection.MetaTitle = collection.MetaTitle;
                _collection.Published = collection.Published;
                _collection.SystemName = collection.SystemName;
                _collection.DisplayOrder = collection.DisplayOrder;
                _collection.Name = collection.Name;
                if (collection.Title != null) _collection.Title = collection.Title;
                _collection.Body = collection.Body;
                _collection.PictureId = collection.PictureId;
                _collection.Description = collection.Description;

                // LINQ to SQL writes only the properties whose setters reported a change.
                db.SubmitChanges();

                return 1;
            }
        }

        public void DeleteCollection(int id)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                // DeleteOnSubmit needs an entity tracked by this context, so the row is first
                // loaded by Id.
                var collection = db.Collections.FirstOrDefault(e => e.Id.Equals(id));

                db.Collections.DeleteOnSubmit(collection);
                db.SubmitChanges();
            }
        }
        #endregion

        #region Collection Item

        /// <summary>
        /// Each filter applies only when it has a value. For example, (5, true) returns the
        /// published items of collection 5, and (null, null) returns every item. Results use the
        /// same DisplayOrder then newest-first sort as collections.
        /// </summary>
        public IList<CollectionItem> GetCollectionItems(int? collectionId, bool? published)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                IQueryable<CollectionItem> collections = db.CollectionItems;

                // The nullable collectionId compares directly against the int column once HasValue
                // guarantees a value.
                if (collectionId.HasValue)
                    collections = collections.Where(c => c.CollectionId == collectionId);
                if (published.HasValue)
                    collections = collections.Where(c => c.Published == published);

                collections = collections.OrderBy(c => c.DisplayOrder).ThenByDescending(c => c.SubmittedDate);

                return collections.ToList();
            }
        }

        public CollectionItem GetCollectionItemBySystemName(string systemname)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                // Case-insensitive match on SystemName. Returns the first item found, or null.
                return db.CollectionItems.FirstOrDefault(e => e.SystemName.ToLower() == systemname.ToLower());
            }
        }

        public CollectionItem GetCollectionItemById(int id)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                return db.CollectionItems.FirstOrDefault(e => e.Id.Equals(id));
            }
        }

        public void InsertCollectionItem(CollectionItem item)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                // Overwrites the caller's SubmittedDate with the local time, which also keeps the
                // value inside the smalldatetime range.
                item.SubmittedDate = DateTime.Now;
                db.CollectionItems.InsertOnSubmit(item);
                // After this call item.Id holds the identity value the database generated.
                db.SubmitChanges();
            }
        }

        public int UpdateCollectionItem(CollectionItem item)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                // Finds the stored item by Id alone, although the key also includes CollectionId.
                var _item = db.CollectionItems.FirstOrDefault(e => e.Id.Equals(item.Id));

                // Returns 0 for a missing item and 1 after saving.
                if (_item == null) return 0;

                // This is a partial update: a null field on the incoming item leaves the stored
                // value as it is. As a result, this method can never clear a stored value back to
                // null.
                if (item.MetaDescription != null) _item.MetaDescription = item.MetaDescription;
                if (item.MetaKeywords != null) _item.MetaKeywords = item.MetaKeywords;
                if (item.MetaTitle != null) _item.MetaTitle = item.MetaTitle;
                if (item.Published != null) _item.Published = item.Published;
                if (item.SystemName != null) _item.SystemName = item.SystemName;
                // DisplayOrder is a plain int and is always copied, so a caller that leaves it
                // unset writes 0.
                _item.DisplayOrder = item.DisplayOrder;
                if (item.Category != null) _item.Category = item.Category;
                if (item.Name != null) _item.Name = item.Name;
                if (item.Title != null) _item.Title = item.Title;
                if (item.Body != null) _item.Body = item.Body;
                if (item.Description != null) _item.Description = item.Description;
                if (item.PictureId != null) _item.PictureId = item.PictureId;

                db.SubmitChanges();

                return 1;
            }
        }

        public void DeleteCollectionItem(int id)
        {
            using (var db = new CollectionDataContext(this.connString))
            {
                // Loaded into this context first because DeleteOnSubmit works on tracked entities.
                var item = db.CollectionItems.FirstOrDefault(e => e.Id.Equals(id));

                db.CollectionItems.DeleteOnSubmit(item);
                db.SubmitChanges();
            }
        }

        #endregion
    }
}
