// Stand-in for the later platform version: its services, doing the real work over a small in-memory store.
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using Albelio.Core;
using Albelio.Core.Configuration;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Configuration;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Infrastructure;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

namespace Albelio.Host4;

/// <summary>
/// The data of the host: stores, products, settings, generic attributes, locale resources and the
/// permissions of the seeded customers
/// </summary>
public partial class InMemoryStore
{
    public List<Store> Stores { get; } = new() { new Store { Id = 1, Name = "Albelio", Url = "http://127.0.0.1:5080/" } };

    public List<Product> Products { get; } = new() { new Product { Id = 1, Name = "Sample product", Sku = "SP-1", Price = 120.50m }, new Product { Id = 2, Name = "Second product", Sku = "SP-2", Price = 9.75m } };

    public List<Setting> Settings { get; } = new();

    public ConcurrentDictionary<(string KeyGroup, int EntityId, string Key, int StoreId), string> GenericAttributes { get; } = new();

    public ConcurrentDictionary<string, string> LocaleResources { get; } = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Admin.Plugins.Saved"] = "The plugin has been saved."
    };

    public Dictionary<string, string[]> CustomerPermissions { get; } = new(StringComparer.OrdinalIgnoreCase)
    {
        ["admin@albelio.local"] = new[] { "AccessAdminPanel", "Configuration.ManageWidgets", "ManagePaymentMethods" },
        ["customer@albelio.local"] = Array.Empty<string>()
    };

    public HashSet<Type> InstalledPlugins { get; } = new();
}

public class StoreService(InMemoryStore data) : IStoreService, IStoreContext
{
    public Task<Store> GetStoreByIdAsync(int storeId) => Task.FromResult(data.Stores.FirstOrDefault(s => s.Id == storeId));

    public Task<IList<Store>> GetAllStoresAsync() => Task.FromResult<IList<Store>>(data.Stores.ToList());

    public Task<Store> GetCurrentStoreAsync() => Task.FromResult(data.Stores.First());

    //the host runs one store: its settings are edited for all stores
    public Task<int> GetActiveStoreScopeConfigurationAsync() => Task.FromResult(0);
}

public partial class ProductService(InMemoryStore data) : IProductService
{
    public Task<Product> GetProductByIdAsync(int productId) => Task.FromResult(data.Products.FirstOrDefault(p => p.Id == productId));

    public Task<Product> GetProductBySkuAsync(string sku) =>
        Task.FromResult(data.Products.FirstOrDefault(p => string.Equals(p.Sku, sku?.Trim(), StringComparison.InvariantCultureIgnoreCase)));
}

public class GenericAttributeService(InMemoryStore data) : IGenericAttributeService
{
    public Task<TPropType> GetAttributeAsync<TPropType>(BaseEntity entity, string key, int storeId = 0, TPropType defaultValue = default)
    {
        return Task.FromResult(data.GenericAttributes.TryGetValue((entity.GetType().Name, entity.Id, key, storeId), out var value)
            ? (TPropType)TypeDescriptor.GetConverter(typeof(TPropType)).ConvertFromInvariantString(value)
            : defaultValue);
    }

    public Task SaveAttributeAsync<TPropType>(BaseEntity entity, string key, TPropType value, int storeId = 0)
    {
        var attributeKey = (entity.GetType().Name, entity.Id, key, storeId);
        var text = value == null ? null : TypeDescriptor.GetConverter(typeof(TPropType)).ConvertToInvariantString(value);
        if (string.IsNullOrEmpty(text))
            data.GenericAttributes.TryRemove(attributeKey, out _);
        else
            data.GenericAttributes[attributeKey] = text;
        return Task.CompletedTask;
    }
}

/// <summary>
/// Settings as rows named "{settingsclass}.{property}" (lower case) per store; store 0 holds the all-stores values
/// </summary>
public partial class SettingService(InMemoryStore data) : ISettingService
{
    private static string Key<T>(PropertyInfo property) => (typeof(T).Name + "." + property.Name).ToLowerInvariant();

    private static PropertyInfo Property<T, TPropType>(Expression<Func<T, TPropType>> keySelector) =>
        (PropertyInfo)((MemberExpression)keySelector.Body).Member;

    private static IEnumerable<PropertyInfo> Properties<T>() =>
        typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite && TypeDescriptor.GetConverter(p.PropertyType).CanConvertFrom(typeof(string)));

    private Setting Find(string key, int storeId)
    {
        lock (data.Settings)
            return data.Settings.FirstOrDefault(s => s.Name == key && s.StoreId == storeId);
    }

    private void Set(string key, object value, int storeId)
    {
        var text = value == null ? "" : TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        lock (data.Settings)
        {
            var setting = Find(key, storeId);
            if (setting == null)
                data.Settings.Add(new Setting { Id = data.Settings.Count + 1, Name = key, Value = text, StoreId = storeId });
            else
                setting.Value = text;
        }
    }

    private void Delete(string key, int storeId)
    {
        lock (data.Settings)
            data.Settings.RemoveAll(s => s.Name == key && s.StoreId == storeId);
    }

    public Task<IList<Setting>> GetAllSettingsAsync()
    {
        lock (data.Settings)
            return Task.FromResult<IList<Setting>>(data.Settings.ToList());
    }

    public Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings, new()
    {
        var settings = new T();
        foreach (var property in Properties<T>())
        {
            var setting = (storeId > 0 ? Find(Key<T>(property), storeId) : null) ?? Find(Key<T>(property), 0);
            if (setting != null)
                property.SetValue(settings, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(setting.Value));
        }
        return Task.FromResult(settings);
    }

    public Task SaveSettingAsync<T>(T settings, int storeId = 0) where T : ISettings, new()
    {
        foreach (var property in Properties<T>())
            Set(Key<T>(property), property.GetValue(settings), storeId);
        return Task.CompletedTask;
    }

    public Task SaveSettingOverridablePerStoreAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector,
        bool overrideForStore, int storeId = 0, bool clearCache = true) where T : ISettings, new()
    {
        var property = Property(keySelector);
        if (overrideForStore || storeId == 0)
            Set(Key<T>(property), property.GetValue(settings), storeId);
        else
            Delete(Key<T>(property), storeId);
        return Task.CompletedTask;
    }

    public Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0)
        where T : ISettings, new() => Task.FromResult(Find(Key<T>(Property(keySelector)), storeId) != null);

    public Task DeleteSettingAsync<T>() where T : ISettings, new()
    {
        lock (data.Settings)
            data.Settings.RemoveAll(s => s.Name.StartsWith(typeof(T).Name.ToLowerInvariant() + "."));
        return Task.CompletedTask;
    }

    public Task ClearCacheAsync() => Task.CompletedTask;
}

public partial class LocalizationService(InMemoryStore data) : ILocalizationService
{
    public Task<string> GetResourceAsync(string resourceKey) =>
        Task.FromResult(data.LocaleResources.TryGetValue(resourceKey, out var value) ? value : resourceKey);

    public Task AddOrUpdateLocaleResourceAsync(IDictionary<string, string> resources, int? languageId = null)
    {
        foreach (var resource in resources)
            data.LocaleResources[resource.Key] = resource.Value;
        return Task.CompletedTask;
    }

    public Task DeleteLocaleResourcesAsync(string resourceNamePrefix, int? languageId = null)
    {
        foreach (var key in data.LocaleResources.Keys.Where(k => k.StartsWith(resourceNamePrefix, StringComparison.OrdinalIgnoreCase)))
            data.LocaleResources.TryRemove(key, out _);
        return Task.CompletedTask;
    }
}

/// <summary>
/// Notifications of the request, kept in TempData for the page that shows them
/// </summary>
public class NotificationService(IHttpContextAccessor httpContextAccessor, ITempDataDictionaryFactory tempDataFactory) : INotificationService
{
    public const string TempDataKey = "albelio.notifications";

    private void Add(string type, string message)
    {
        var tempData = tempDataFactory.GetTempData(httpContextAccessor.HttpContext);
        var messages = tempData.Peek(TempDataKey) is string json ? JsonSerializer.Deserialize<List<string>>(json) : new List<string>();
        messages.Add(type + ": " + message);
        tempData[TempDataKey] = JsonSerializer.Serialize(messages);
    }

    public void SuccessNotification(string message, bool encode = true) => Add("success", message);

    public void ErrorNotification(string message, bool encode = true) => Add("error", message);
}

/// <summary>
/// Sign-in stand-in: the browser is taken as signed in as the seeded customer that the setting
/// "SignedInCustomerEmail" names (the administrator by default); permissions are checked against that customer's
/// </summary>
public class PermissionService(InMemoryStore data, IConfiguration configuration) : IPermissionService
{
    public Task<bool> AuthorizeAsync(string permissionSystemName)
    {
        var email = configuration["SignedInCustomerEmail"] ?? "admin@albelio.local";
        return Task.FromResult(data.CustomerPermissions.TryGetValue(email, out var permissions)
            && permissions.Contains(permissionSystemName, StringComparer.OrdinalIgnoreCase));
    }
}

public class WebHelper(IHttpContextAccessor httpContextAccessor, InMemoryStore data) : IWebHelper
{
    public string GetStoreLocation(bool? useSsl = null)
    {
        //outside a request (a plug-in installed at start): the store's URL
        if (httpContextAccessor.HttpContext == null)
            return data.Stores.First().Url;
        var request = httpContextAccessor.HttpContext.Request;
        return $"{request.Scheme}://{request.Host}{request.PathBase}/";
    }

    public bool IsCurrentConnectionSecured() => httpContextAccessor.HttpContext?.Request.IsHttps == true;
}

public class AlbelioFileProvider(IWebHostEnvironment environment) : IAlbelioFileProvider
{
    public string GetAbsolutePath(params string[] paths) => Path.Combine(new[] { environment.WebRootPath }.Concat(paths).ToArray());

    public void CreateDirectory(string path) => Directory.CreateDirectory(path);

    public string Combine(params string[] paths) => Path.Combine(paths);

    public string MapPath(string path) => Path.Combine(environment.ContentRootPath, path.Replace("~/", "").TrimStart('/'));

    public bool DirectoryExists(string path) => Directory.Exists(path);

    public void DeleteDirectory(string path) => Directory.Delete(path, true);

    public string[] GetFiles(string directoryPath, string searchPattern = "", bool topDirectoryOnly = true) =>
        Directory.GetFiles(directoryPath, string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern,
            topDirectoryOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories);

    public string ReadAllText(string path, System.Text.Encoding encoding) => File.ReadAllText(path, encoding);
    public Task<byte[]> ReadAllBytesAsync(string filePath) => File.ReadAllBytesAsync(filePath);

    public void DeleteFile(string filePath) => File.Delete(filePath);

    public Task WriteAllBytesAsync(string filePath, byte[] bytes) => File.WriteAllBytesAsync(filePath, bytes);
}
