// Stand-in for the later platform version: its core types that the plug-ins call.
namespace Albelio.Core
{
    public abstract partial class BaseEntity
    {
        public int Id { get; set; }
    }

    public interface IStoreContext
    {
        Task<Domain.Stores.Store> GetCurrentStoreAsync();

        /// <summary>
        /// The store whose settings the admin edits: 0 (all stores) while there is one store
        /// </summary>
        Task<int> GetActiveStoreScopeConfigurationAsync();

        int ActiveStoreScopeConfiguration => GetActiveStoreScopeConfigurationAsync().GetAwaiter().GetResult();
    }

    public interface IWebHelper
    {
        /// <summary>
        /// The store's URL, ending with "/"
        /// </summary>
        string GetStoreLocation(bool? useSsl = null);

        bool IsCurrentConnectionSecured();
    }
}

namespace Albelio.Core.Configuration
{
    /// <summary>
    /// Marks a settings class: its properties are kept as Setting rows
    /// </summary>
    public interface ISettings
    {
    }
}

namespace Albelio.Core.Domain.Configuration
{
    public partial class Setting : BaseEntity
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public int StoreId { get; set; }
    }
}

namespace Albelio.Core.Domain.Stores
{
    public partial class Store : BaseEntity
    {
        public string Name { get; set; }

        public string Url { get; set; }
    }
}

namespace Albelio.Core.Domain.Catalog
{
    public partial class Product : BaseEntity
    {
        public string Name { get; set; }
    }
}

namespace Albelio.Core.Infrastructure
{
    using Microsoft.AspNetCore.Builder;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// A plug-in's startup: its services and middleware
    /// </summary>
    public interface IAlbelioStartup
    {
        void ConfigureServices(IServiceCollection services, IConfiguration configuration);

        void Configure(IApplicationBuilder application);

        int Order { get; }
    }

    /// <summary>
    /// Files of the web root (wwwroot)
    /// </summary>
    public interface IAlbelioFileProvider
    {
        string GetAbsolutePath(params string[] paths);

        void CreateDirectory(string path);

        string Combine(params string[] paths);

        /// <summary>
        /// The physical path of a path relative to the content root ("~/Plugins/...")
        /// </summary>
        string MapPath(string path);

        bool DirectoryExists(string path);

        void DeleteDirectory(string path);

        string[] GetFiles(string directoryPath, string searchPattern = "", bool topDirectoryOnly = true);

        string ReadAllText(string path, System.Text.Encoding encoding);

        Task<byte[]> ReadAllBytesAsync(string filePath);

        void DeleteFile(string filePath);

        Task WriteAllBytesAsync(string filePath, byte[] bytes);
    }
}
