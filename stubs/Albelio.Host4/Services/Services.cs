// Stand-in for the later platform version: the service interfaces its plug-ins call.
using System.Linq.Expressions;
using Albelio.Core;
using Albelio.Core.Configuration;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Configuration;
using Albelio.Core.Domain.Stores;

namespace Albelio.Services.Catalog
{
    public partial interface IProductService
    {
        Task<Product> GetProductByIdAsync(int productId);

        Task<Product> GetProductBySkuAsync(string sku);
    }
}

namespace Albelio.Services.Common
{
    /// <summary>
    /// Values kept for an entity under a key
    /// </summary>
    public interface IGenericAttributeService
    {
        Task<TPropType> GetAttributeAsync<TPropType>(BaseEntity entity, string key, int storeId = 0, TPropType defaultValue = default);

        Task SaveAttributeAsync<TPropType>(BaseEntity entity, string key, TPropType value, int storeId = 0);
    }
}

namespace Albelio.Services.Configuration
{
    public partial interface ISettingService
    {
        Task<IList<Setting>> GetAllSettingsAsync();

        Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings, new();

        Task SaveSettingAsync<T>(T settings, int storeId = 0) where T : ISettings, new();

        /// <summary>
        /// Saves one setting for the store when it overrides the all-stores value (or for all stores), else deletes the store's value
        /// </summary>
        Task SaveSettingOverridablePerStoreAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector,
            bool overrideForStore, int storeId = 0, bool clearCache = true) where T : ISettings, new();

        Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0)
            where T : ISettings, new();

        Task DeleteSettingAsync<T>() where T : ISettings, new();

        Task ClearCacheAsync();

        T LoadSetting<T>(int storeId = 0) where T : ISettings, new() => LoadSettingAsync<T>(storeId).GetAwaiter().GetResult();

        void SaveSetting<T>(T settings, int storeId = 0) where T : ISettings, new() => SaveSettingAsync(settings, storeId).GetAwaiter().GetResult();

        void SaveSettingOverridablePerStore<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector,
            bool overrideForStore, int storeId = 0, bool clearCache = true) where T : ISettings, new() =>
            SaveSettingOverridablePerStoreAsync(settings, keySelector, overrideForStore, storeId, clearCache).GetAwaiter().GetResult();

        bool SettingExists<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0)
            where T : ISettings, new() => SettingExistsAsync(settings, keySelector, storeId).GetAwaiter().GetResult();

        void DeleteSetting<T>() where T : ISettings, new() => DeleteSettingAsync<T>().GetAwaiter().GetResult();

        void ClearCache() => ClearCacheAsync().GetAwaiter().GetResult();
    }
}

namespace Albelio.Services.Localization
{
    public partial interface ILocalizationService
    {
        Task<string> GetResourceAsync(string resourceKey);

        Task AddOrUpdateLocaleResourceAsync(IDictionary<string, string> resources, int? languageId = null);

        Task DeleteLocaleResourcesAsync(string resourceNamePrefix, int? languageId = null);

        string GetResource(string resourceKey) => GetResourceAsync(resourceKey).GetAwaiter().GetResult();

        Task AddOrUpdateLocaleResourceAsync(string resourceName, string resourceValue, string languageCulture = null) =>
            AddOrUpdateLocaleResourceAsync(new Dictionary<string, string> { [resourceName] = resourceValue });

        void AddOrUpdatePluginLocaleResource(string resourceName, string resourceValue, string languageCulture = null) =>
            AddOrUpdateLocaleResourceAsync(resourceName, resourceValue, languageCulture).GetAwaiter().GetResult();

        Task DeleteLocaleResourceAsync(string resourceName) => DeleteLocaleResourcesAsync(resourceName);

        void DeletePluginLocaleResource(string resourceName) => DeleteLocaleResourceAsync(resourceName).GetAwaiter().GetResult();
    }
}

namespace Albelio.Services.Messages
{
    public interface INotificationService
    {
        void SuccessNotification(string message, bool encode = true);

        void ErrorNotification(string message, bool encode = true);
    }
}

namespace Albelio.Services.Security
{
    public interface IPermissionService
    {
        /// <summary>
        /// Whether the signed-in customer has the permission
        /// </summary>
        Task<bool> AuthorizeAsync(string permissionSystemName);

        bool Authorize(string permissionSystemName) => AuthorizeAsync(permissionSystemName).GetAwaiter().GetResult();
    }
}

namespace Albelio.Services.Stores
{
    public interface IStoreService
    {
        Task<Store> GetStoreByIdAsync(int storeId);

        Task<IList<Store>> GetAllStoresAsync();
    }
}

namespace Albelio.Services.Plugins
{
    public interface IPlugin
    {
        PluginDescriptor PluginDescriptor { get; set; }

        string GetConfigurationPageUrl();

        Task InstallAsync();

        Task UninstallAsync();
    }

    /// <summary>
    /// A plug-in installs and uninstalls in either form: the asynchronous one runs the synchronous one
    /// </summary>
    public abstract class BasePlugin : IPlugin
    {
        public virtual PluginDescriptor PluginDescriptor { get; set; }

        public virtual string GetConfigurationPageUrl() => null;

        public virtual Task InstallAsync()
        {
            Install();
            return Task.CompletedTask;
        }

        public virtual Task UninstallAsync()
        {
            Uninstall();
            return Task.CompletedTask;
        }

        public virtual void Install()
        {
        }

        public virtual void Uninstall()
        {
        }
    }
}

namespace Albelio.Services.Cms
{
    using Albelio.Services.Plugins;

    public interface IWidgetPlugin : IPlugin
    {
        Task<IList<string>> GetWidgetZonesAsync();

        Type GetWidgetViewComponent(string widgetZone);

        bool HideInWidgetList { get; }
    }
}
