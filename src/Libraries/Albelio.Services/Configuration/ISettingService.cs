using System;
using System.Linq.Expressions;
using Albelio.Core.Configuration;

namespace Albelio.Services.Configuration
{
    /// <summary>
    /// Setting service
    /// </summary>
    public partial interface ISettingService
    {
        T LoadSetting<T>(int storeId = 0) where T : ISettings, new();

        ISettings LoadSetting(Type type, int storeId = 0);

        /// <summary>
        /// Inserts or updates the setting of a key for a store
        /// </summary>
        void SetSetting<T>(string key, T value, int storeId = 0);

        /// <summary>
        /// Saves every property of a settings class (for a store; 0 = all stores)
        /// </summary>
        void SaveSetting<T>(T settings, int storeId = 0) where T : ISettings, new();

        /// <summary>
        /// Saves one property of a settings class
        /// </summary>
        void SaveSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector,
            int storeId = 0, bool clearCache = true) where T : ISettings, new();

        /// <summary>
        /// Deletes every setting of a settings class (of all stores)
        /// </summary>
        void DeleteSetting<T>() where T : ISettings, new();

        /// <summary>
        /// Deletes the setting of one property for a store
        /// </summary>
        void DeleteSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new();

        /// <summary>
        /// Gets a value indicating whether the store has its own setting of a property
        /// </summary>
        bool SettingExists<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new();

        /// <summary>
        /// Gets the value of a setting by its key (for a store; the value for all stores where the store has none
        /// and loadSharedValueIfNotFound is set), or the default value where there is none
        /// </summary>
        T GetSettingByKey<T>(string key, T defaultValue = default(T), int storeId = 0, bool loadSharedValueIfNotFound = false);

        /// <summary>
        /// Clears the settings cache (settings are read from the table each time: nothing is cached)
        /// </summary>
        void ClearCache();
    }
}
