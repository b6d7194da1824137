using System;
using System.ComponentModel;
using System.Linq;
using Albelio.Core.Configuration;
using Albelio.Core.Data;
using Albelio.Core.Domain.Configuration;

namespace Albelio.Services.Configuration
{
    /// <summary>
    /// Setting service: a settings class's properties are the settings named "{class}.{property}" (lower case);
    /// a store's own value comes before the value for all stores (store 0)
    /// </summary>
    public partial class SettingService : ISettingService
    {
        private readonly IRepository<Setting> _settingRepository;

        public SettingService(IRepository<Setting> settingRepository)
        {
            this._settingRepository = settingRepository;
        }

        public virtual T LoadSetting<T>(int storeId = 0) where T : ISettings, new()
        {
            return (T)LoadSetting(typeof(T), storeId);
        }

        public virtual ISettings LoadSetting(Type type, int storeId = 0)
        {
            var settings = Activator.CreateInstance(type);
            var rows = _settingRepository.Table.ToList();
            foreach (var prop in type.GetProperties().Where(p => p.CanRead && p.CanWrite))
            {
                var key = (type.Name + "." + prop.Name).ToLowerInvariant();
                var setting = rows.FirstOrDefault(s => s.Name == key && s.StoreId == storeId && storeId > 0)
                    ?? rows.FirstOrDefault(s => s.Name == key && s.StoreId == 0);
                var converter = TypeDescriptor.GetConverter(prop.PropertyType);
                if (setting == null || !converter.CanConvertFrom(typeof(string)))
                    continue;
                prop.SetValue(settings, converter.ConvertFromInvariantString(setting.Value));
            }
            return (ISettings)settings;
        }

        public virtual T GetSettingByKey<T>(string key, T defaultValue = default(T), int storeId = 0)
        {
            if (string.IsNullOrEmpty(key))
                return defaultValue;
            key = key.Trim().ToLowerInvariant();
            var rows = _settingRepository.Table.Where(s => s.Name == key).ToList();
            var setting = rows.FirstOrDefault(s => s.StoreId == storeId && storeId > 0) ?? rows.FirstOrDefault(s => s.StoreId == 0);
            return setting == null ? defaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(setting.Value);
        }

        public virtual void SetSetting<T>(string key, T value, int storeId = 0)
        {
            key = key.Trim().ToLowerInvariant();
            var valueStr = TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value);
            var setting = _settingRepository.Table.FirstOrDefault(s => s.Name == key && s.StoreId == storeId);
            if (setting != null)
            {
                setting.Value = valueStr;
                _settingRepository.Update(setting);
            }
            else
                _settingRepository.Insert(new Setting { Name = key, Value = valueStr, StoreId = storeId });
        }
    }
}
