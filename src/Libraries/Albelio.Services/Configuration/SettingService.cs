/*
 * Maps each settings class to rows named "{class}.{property}" in lower case, each row holding a
 * store id and an invariant-culture string value. LoadSetting builds an instance of the class from
 * all rows, preferring a store's own row over the store 0 row. SetSetting and both SaveSetting
 * methods write rows through the repository, and the delete methods remove them. Each insert,
 * update or delete publishes an entity event. Every read queries the repository; nothing is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Albelio.Core.ComponentModel;
using Albelio.Core.Configuration;
using Albelio.Core.Data;
using Albelio.Core.Domain.Configuration;
using Albelio.Services.Events;

namespace Albelio.Services.Configuration
{
    /// <summary>
    /// Setting service: a settings class's properties are the settings named "{class}.{property}" (lower case);
    /// a store's own value comes before the value for all stores (store 0)
    /// </summary>
    public partial class SettingService : ISettingService
    {
        private readonly IRepository<Setting> _settingRepository;
        private readonly IEventPublisher _eventPublisher;

        /// <summary>
        /// Registers the converters once per process, before any setting is read or written, so
        /// List&lt;string&gt; and List&lt;int&gt; properties convert to and from text through
        /// GenericListTypeConverter.
        /// </summary>
        static SettingService()
        {
            //lists are kept as comma-separated values
            TypeDescriptor.AddAttributes(typeof(List<string>), new TypeConverterAttribute(typeof(GenericListTypeConverter<string>)));
            TypeDescriptor.AddAttributes(typeof(List<int>), new TypeConverterAttribute(typeof(GenericListTypeConverter<int>)));
        }

        public SettingService(IRepository<Setting> settingRepository, IEventPublisher eventPublisher)
        {
            this._settingRepository = settingRepository;
            this._eventPublisher = eventPublisher;
        }

        private static string GetKey(Type type, string propertyName)
        {
            // Lower-cased so stored names do not depend on letter case. For example,
            // CatalogSettings with PageSize gives "catalogsettings.pagesize".
            return (type.Name + "." + propertyName).ToLowerInvariant();
        }

        private static string GetKey<T, TPropType>(Expression<Func<T, TPropType>> keySelector)
        {
            // Accepts only a direct property access such as s => s.PageSize; a field access or an
            // expression like s => s.PageSize + 1 throws. The key is built from T's name, not from
            // the property's declaring type.
            if (!(keySelector.Body is MemberExpression member) || !(member.Member is PropertyInfo property))
                throw new ArgumentException(string.Format("Expression '{0}' does not refer to a property", keySelector));
            return GetKey(typeof(T), property.Name);
        }

        public virtual T LoadSetting<T>(int storeId = 0) where T : ISettings, new()
        {
            return (T)LoadSetting(typeof(T), storeId);
        }

        public virtual ISettings LoadSetting(Type type, int storeId = 0)
        {
            var settings = Activator.CreateInstance(type);
            // Reads the whole table once, then searches it in memory for each property.
            var rows = _settingRepository.Table.ToList();
            foreach (var prop in type.GetProperties().Where(p => p.CanRead && p.CanWrite))
            {
                var key = GetKey(type, prop.Name);
                // The storeId > 0 condition makes the first lookup fail for store 0, so store 0
                // reads only shared rows. For store 3, a row with StoreId 3 wins over the StoreId
                // 0 row.
                var setting = rows.FirstOrDefault(s => s.Name == key && s.StoreId == storeId && storeId > 0)
                    ?? rows.FirstOrDefault(s => s.Name == key && s.StoreId == 0);
                var converter = TypeDescriptor.GetConverter(prop.PropertyType);
                // A property with no row, or whose type has no string converter, keeps the value
                // set by the parameterless constructor.
                if (setting == null || !converter.CanConvertFrom(typeof(string)))
                    continue;
                prop.SetValue(settings, converter.ConvertFromInvariantString(setting.Value));
            }
            return (ISettings)settings;
        }

        /// <summary>
        /// Inserts or updates the setting of a key for a store
        /// </summary>
        public virtual void SetSetting<T>(string key, T value, int storeId = 0)
        {
            // Normalised the same way GetKey builds keys, so " CatalogSettings.PageSize " matches
            // the key LoadSetting looks for.
            key = key.Trim().ToLowerInvariant();
            // Uses the converter for the value's runtime type rather than T. For example, with T
            // as object and a value of 5, the int converter writes "5". Null is stored as an empty
            // string.
            var valueStr = value == null ? "" : TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
            // Matches only the exact store, so saving for store 2 never changes the store 0 row.
            var setting = _settingRepository.Table.FirstOrDefault(s => s.Name == key && s.StoreId == storeId);
            if (setting != null)
            {
                setting.Value = valueStr;
                _settingRepository.Update(setting);
                _eventPublisher.EntityUpdated(setting);
            }
            else
            {
                setting = new Setting { Name = key, Value = valueStr, StoreId = storeId };
                _settingRepository.Insert(setting);
                _eventPublisher.EntityInserted(setting);
            }
        }

        public virtual void SaveSetting<T>(T settings, int storeId = 0) where T : ISettings, new()
        {
            // Saves exactly the properties LoadSetting can read back, one SetSetting call each, so
            // each property is saved separately.
            foreach (var prop in typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite))
                if (TypeDescriptor.GetConverter(prop.PropertyType).CanConvertFrom(typeof(string)))
                    SetSetting(GetKey(typeof(T), prop.Name), prop.GetValue(settings, null), storeId);
        }

        public virtual void SaveSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector,
            int storeId = 0, bool clearCache = true) where T : ISettings, new()
        {
            // Compiles the selector and runs it on the instance to get the property's current
            // value.
            SetSetting(GetKey(keySelector), keySelector.Compile()(settings), storeId);
        }

        protected virtual void DeleteSettings(IEnumerable<Setting> settings)
        {
            // Copied with ToList before deleting, because the argument may be a query over the
            // same repository.
            foreach (var setting in settings.ToList())
            {
                _settingRepository.Delete(setting);
                _eventPublisher.EntityDeleted(setting);
            }
        }

        public virtual void DeleteSetting<T>() where T : ISettings, new()
        {
            // Matches by prefix across all stores. For CatalogSettings it removes every row whose
            // name starts with "catalogsettings.".
            var prefix = typeof(T).Name.ToLowerInvariant() + ".";
            DeleteSettings(_settingRepository.Table.Where(s => s.Name.StartsWith(prefix)));
        }

        public virtual void DeleteSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new()
        {
            var key = GetKey(keySelector);
            // Removes only the given store's row. Any store 0 row stays, and LoadSetting falls
            // back to it.
            DeleteSettings(_settingRepository.Table.Where(s => s.Name == key && s.StoreId == storeId));
        }

        public virtual bool SettingExists<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new()
        {
            var key = GetKey(keySelector);
            // True only when a row exists for that exact store. For store 3, a shared store 0 row
            // does not count.
            return _settingRepository.Table.Any(s => s.Name == key && s.StoreId == storeId);
        }

        public virtual T GetSettingByKey<T>(string key, T defaultValue = default(T), int storeId = 0, bool loadSharedValueIfNotFound = false)
        {
            // A null or empty key returns the default value without a query.
            if (string.IsNullOrEmpty(key))
                return defaultValue;

            key = key.Trim().ToLowerInvariant();
            // Loads the key's rows for all stores, then picks one in memory.
            var rows = _settingRepository.Table.Where(s => s.Name == key).ToList();
            // Takes the exact store first. The store 0 row is used only when
            // loadSharedValueIfNotFound is set and storeId is above 0. For example, store 2 with
            // only a shared "10" returns the default unless the flag is set, in which case an int
            // lookup returns 10.
            var setting = rows.FirstOrDefault(s => s.StoreId == storeId)
                ?? (loadSharedValueIfNotFound && storeId > 0 ? rows.FirstOrDefault(s => s.StoreId == 0) : null);
            // Converts with the converter for T and the invariant culture, matching how SetSetting
            // writes values.
            return setting == null ? defaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(setting.Value);
        }

        public virtual void ClearCache()
        {
        }
    }
}
