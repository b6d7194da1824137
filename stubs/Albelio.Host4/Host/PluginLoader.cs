// Stand-in for the later platform version: finds the plug-ins built into Plugins/<SystemName>/.
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Albelio.Services.Plugins;

namespace Albelio.Host4;

public static class PluginLoader
{
    /// <summary>
    /// Loads the assemblies of the plug-in folders and returns those that hold a plug-in
    /// </summary>
    public static IList<Assembly> Load(string pluginsFolder)
    {
        if (!Directory.Exists(pluginsFolder))
            return new List<Assembly>();
        ResolveNativeLibraries(Path.GetFullPath(pluginsFolder));

        var loaded = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            loaded.TryAdd(assembly.GetName().Name, assembly);
        foreach (var file in Directory.GetDirectories(pluginsFolder).SelectMany(folder => Directory.GetFiles(folder, "*.dll")))
        {
            var name = Path.GetFileNameWithoutExtension(file);
            if (!loaded.ContainsKey(name))
                loaded[name] = AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.GetFullPath(file));
        }
        return loaded.Values.Where(a => !a.IsDynamic && Types<IPlugin>(new[] { a }).Any()).Distinct().ToList();
    }

    private static bool _resolvingNativeLibraries;

    /// <summary>
    /// The native libraries of the plug-ins' packages (runtimes/{rid}/native), found through the plug-ins' .deps.json
    /// (a package's managed assembly is loaded once, from the first plug-in folder that holds it)
    /// </summary>
    private static void ResolveNativeLibraries(string pluginsFolder)
    {
        if (_resolvingNativeLibraries)
            return;
        _resolvingNativeLibraries = true;
        AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) =>
        {
            var path = Directory.GetFiles(pluginsFolder, "*.deps.json", SearchOption.AllDirectories)
                .Select(deps => new AssemblyDependencyResolver(deps[..^".deps.json".Length] + ".dll").ResolveUnmanagedDllToPath(name))
                .FirstOrDefault(found => found != null);
            return path == null ? IntPtr.Zero : NativeLibrary.Load(path);
        };
    }

    public static IEnumerable<Type> Types<T>(IEnumerable<Assembly> assemblies) =>
        assemblies.SelectMany(a => a.GetTypes()).Where(t => typeof(T).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);

    public static IEnumerable<T> Instances<T>(IEnumerable<Assembly> assemblies) =>
        Types<T>(assemblies).Select(t => (T)Activator.CreateInstance(t));
}

/// <summary>
/// A plug-in's controllers and view components; its views reference it by path (AdditionalReferencePaths)
/// </summary>
public class PluginPart(Assembly assembly) : ApplicationPart, IApplicationPartTypeProvider
{
    public override string Name => assembly.GetName().Name;

    public IEnumerable<TypeInfo> Types => assembly.DefinedTypes;
}
