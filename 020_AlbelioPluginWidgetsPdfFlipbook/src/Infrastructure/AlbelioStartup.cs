/*
 * Registers the plugin's converter, license service and a named HTTP client, and first tries to
 * load a bundled pdfium native library from the plugin's runtimes folder. The runtime identifier
 * and file name for the current OS and CPU pick the library, and several candidate folders are
 * probed in a fixed order. Configure then serves the plugin folder's files as static content under
 * the same plugin path.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Albelio.Core.Infrastructure;
using Albelio.Plugin.Widgets.PdfFlipbook.Services;
using Microsoft.Extensions.FileProviders;
using Albelio.Core;
using System.Runtime.InteropServices;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Infrastructure;

/// <summary>
/// Represents startup class
/// </summary>
public class AlbelioStartup : IAlbelioStartup
{
    /// <summary>
    /// Process-wide flag, so the probe runs at most once even if ConfigureServices is called again.
    /// </summary>
    private static bool _pdfiumPreloaded;

    /// <summary>
    /// Add services for the plugin
    /// </summary>
    public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
    {
        // Preload the bundled pdfium native library before any Docnet.Core binding runs.
        PreloadPdfiumNativeLibrary();

        // Both services are scoped, so each request scope gets its own instance.
        services.AddScoped<IFlipbookConverter, FlipbookConverter>();
        services.AddScoped<IPdfFlipbookLicenseService, PdfFlipbookLicenseService>();

        // Named HTTP client used by the trial-status lookup.
        services.AddHttpClient("PdfFlipbookTrial");
    }

    /// <summary>
    /// Tries the candidate paths in order and stops at the first that loads; if none loads, it
    /// returns silently and nothing is thrown.
    /// </summary>
    private static void PreloadPdfiumNativeLibrary()
    {
        if (_pdfiumPreloaded)
            return;

        // Set before probing, so a search that found nothing is not repeated on later calls.
        _pdfiumPreloaded = true;

        var rid = GetRuntimeIdentifier();
        var libName = GetNativeFileName();

        var candidates = new List<string>();

        // The default file provider can be null at this point, in which case the mapped plugin
        // path is skipped.
        var defaultFileProvider = CommonHelper.DefaultFileProvider;
        if (defaultFileProvider != null)
        {
            var pluginDir = defaultFileProvider.MapPath("~/Plugins/Widgets.PdfFlipbook");
            candidates.Add(Path.Combine(pluginDir, "runtimes", rid, "native", libName));
        }

        var assemblyDir = Path.GetDirectoryName(typeof(AlbelioStartup).Assembly.Location);
        if (!string.IsNullOrEmpty(assemblyDir))
        {
            candidates.Add(Path.Combine(assemblyDir, "runtimes", rid, "native", libName));

            // Covers a sibling plugin folder, e.g. an assembly in Plugins/Other resolves to
            // Plugins/Widgets.PdfFlipbook.
            var parentDir = Path.GetDirectoryName(assemblyDir);
            if (!string.IsNullOrEmpty(parentDir))
                candidates.Add(Path.Combine(parentDir, "Widgets.PdfFlipbook", "runtimes", rid, "native", libName));
        }

        candidates.Add(Path.Combine(AppContext.BaseDirectory, "Plugins", "Widgets.PdfFlipbook", "runtimes", rid, "native", libName));

        foreach (var candidate in candidates)
        {
            // TryLoad returns false instead of throwing, so a file that exists but fails to load
            // moves on to the next candidate.
            if (File.Exists(candidate) && NativeLibrary.TryLoad(candidate, out _))
                return;
        }
    }

    /// <summary>
    /// For example, Windows on Arm64 gives "win-arm64". Unlisted architectures fall back to x64,
    /// and any OS that is neither Windows nor macOS is treated as Linux.
    /// </summary>
    private static string GetRuntimeIdentifier()
    {
        var arch = RuntimeInformation.ProcessArchitecture;
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return arch switch
            {
                Architecture.X86 => "win-x86",
                Architecture.Arm64 => "win-arm64",
                _ => "win-x64"
            };
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            return arch == Architecture.Arm64 ? "osx-arm64" : "osx-x64";
        return arch switch
        {
            Architecture.Arm64 => "linux-arm64",
            Architecture.Arm => "linux-arm",
            _ => "linux-x64"
        };
    }

    private static string GetNativeFileName()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return "pdfium.dll";
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return "libpdfium.dylib";
        return "libpdfium.so";
    }

    /// <summary>
    /// Configure the using of added middleware
    /// </summary>
    public void Configure(IApplicationBuilder application)
    {
        // The file provider is resolved from the engine container, because Configure receives only
        // the application builder.
        var fileProvider = EngineContext.Current.Resolve<IAlbelioFileProvider>();

        // Serve the plugin's static files under the standard plugin static path.
        application.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new PhysicalFileProvider(fileProvider.MapPath($"Plugins/Widgets.PdfFlipbook")),
            RequestPath = "/Plugins/Widgets.PdfFlipbook"
        });
    }

    /// <summary>
    /// Gets order of this startup configuration implementation
    /// </summary>
    public int Order => 101;
}
