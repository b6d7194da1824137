// Stand-in for the later platform version: its engine, plug-in look-up, URL helper, cache and pictures.
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Core.Infrastructure;
using Albelio.Services.Media;
using Albelio.Services.Plugins;
using Albelio.Web.Framework.Mvc.Routing;
using Microsoft.Extensions.Caching.Memory;

namespace Albelio.Host4;

/// <summary>
/// Resolves from the services of the current request, or of the host outside a request
/// </summary>
public class AlbelioEngine(IServiceProvider services) : IEngine
{
    public T Resolve<T>() where T : class =>
        (services.GetRequiredService<IHttpContextAccessor>().HttpContext?.RequestServices ?? services).GetRequiredService<T>();
}

public class PluginService(IServiceProvider services) : IPluginService
{
    public IPlugin FindPluginByTypeInAssembly(Type typeInAssembly)
    {
        var pluginType = PluginLoader.Types<IPlugin>(new[] { typeInAssembly.Assembly }).FirstOrDefault();
        if (pluginType == null)
            return null;
        var plugin = (IPlugin)services.GetRequiredService(pluginType);
        plugin.PluginDescriptor ??= new PluginDescriptor
        {
            SystemName = Path.GetFileName(Path.GetDirectoryName(typeInAssembly.Assembly.Location))
        };
        return plugin;
    }
}

public class AlbelioUrlHelper(LinkGenerator linkGenerator, IHttpContextAccessor httpContextAccessor) : IAlbelioUrlHelper
{
    public string RouteUrl(string routeName, object values = null, string protocol = null, string host = null, string fragment = null)
    {
        var httpContext = httpContextAccessor.HttpContext;
        return httpContext == null
            ? linkGenerator.GetPathByRouteValues(routeName, values, fragment: new FragmentString(fragment == null ? "" : "#" + fragment))
            : linkGenerator.GetUriByRouteValues(httpContext, routeName, values, protocol, host == null ? null : new HostString(host),
                fragment: new FragmentString(fragment == null ? "" : "#" + fragment));
    }
}

public class StaticCacheManager(IMemoryCache memoryCache) : IStaticCacheManager
{
    public CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] cacheKeyParameters) =>
        new(string.Format(cacheKey.Key, cacheKeyParameters), cacheKey.Prefixes.ToArray()) { CacheTime = cacheKey.CacheTime };

    public Task<T> GetAsync<T>(CacheKey key, Func<Task<T>> acquire) =>
        memoryCache.GetOrCreateAsync(key.Key, entry =>
        {
            entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(key.CacheTime);
            return acquire();
        });
}

/// <summary>
/// Pictures as rows of the store, their files under wwwroot/images/thumbs
/// </summary>
public class PictureService(InMemoryStore data, IAlbelioFileProvider fileProvider, IWebHelper webHelper) : IPictureService
{
    private string FilePath(Picture picture) =>
        fileProvider.GetAbsolutePath("images", "thumbs", $"{picture.Id:0000000}_{picture.SeoFilename}.{picture.MimeType.Split('/').Last()}");

    public async Task<Picture> InsertPictureAsync(byte[] pictureBinary, string mimeType, string seoFilename)
    {
        Picture picture;
        lock (data.Pictures)
        {
            picture = new Picture { Id = data.Pictures.Select(p => p.Id).DefaultIfEmpty().Max() + 1, MimeType = mimeType, SeoFilename = seoFilename };
            data.Pictures.Add(picture);
        }
        fileProvider.CreateDirectory(fileProvider.GetAbsolutePath("images", "thumbs"));
        await File.WriteAllBytesAsync(FilePath(picture), pictureBinary);
        return picture;
    }

    public Task<Picture> GetPictureByIdAsync(int pictureId)
    {
        lock (data.Pictures)
            return Task.FromResult(data.Pictures.FirstOrDefault(p => p.Id == pictureId));
    }

    public Task DeletePictureAsync(Picture picture)
    {
        File.Delete(FilePath(picture));
        lock (data.Pictures)
            data.Pictures.Remove(picture);
        return Task.CompletedTask;
    }

    public async Task<string> GetPictureUrlAsync(int pictureId, int targetSize = 0, bool showDefaultPicture = true)
    {
        //no default picture is shipped
        var picture = await GetPictureByIdAsync(pictureId);
        if (picture == null)
            return string.Empty;
        return webHelper.GetStoreLocation() + "images/thumbs/" + Path.GetFileName(FilePath(picture));
    }
}
