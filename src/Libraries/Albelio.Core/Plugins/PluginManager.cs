/*
 * Runs before the application starts, through the PreApplicationStartMethod attribute. It finds
 * every Description.txt under the Plugins folder and parses each into a descriptor. It then loads
 * the dlls beside that file and takes the plug-in class from the assembly named by FileName. The
 * descriptors are cached in a static list under a lock, and ReferencedPlugins triggers loading on
 * first read. Installed state comes from a text file with one system name per line; marking a
 * plug-in installed or uninstalled rewrites that file and updates the cached descriptors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using Albelio.Core.Plugins;

[assembly: PreApplicationStartMethod(typeof(PluginManager), "Initialize")]

namespace Albelio.Core.Plugins
{
    /// <summary>
    /// Loads the plug-ins of ~/Plugins/{SystemName}/ (each described by its Description.txt) before the
    /// application starts, and keeps which are installed (~/App_Data/Data/InstalledPlugins.txt)
    /// </summary>
    public class PluginManager
    {
        /// <summary>
        /// App-relative path, mapped to a disk path by CommonHelper.MapPath.
        /// </summary>
        private const string InstalledPluginsFilePath = "~/App_Data/Data/InstalledPlugins.txt";
        private const string PluginsPath = "~/Plugins";
        /// <summary>
        /// Guards both the loading of the plug-in list and the rewriting of the installed-plug-ins
        /// file.
        /// </summary>
        private static readonly object _synLock = new object();
        private static IList<PluginDescriptor> _referencedPlugins;

        /// <summary>
        /// The plug-ins found at the start
        /// </summary>
        public static IEnumerable<PluginDescriptor> ReferencedPlugins
        {
            // Loads on first read, so a successful read never returns null.
            get { Initialize(); return _referencedPlugins; }
        }

        /// <summary>
        /// Loads the plug-ins' assemblies (under a web host, also for the compilation of their views)
        /// </summary>
        public static void Initialize()
        {
            lock (_synLock)
            {
                // Only the first successful run loads. If a run throws, the list stays null and
                // the next call tries again.
                if (_referencedPlugins != null)
                    return;

                var installed = GetInstalledPluginNames();
                var plugins = new List<PluginDescriptor>();
                var folder = CommonHelper.MapPath(PluginsPath);
                // A missing folder gives an empty plug-in list.
                var descriptionFiles = Directory.Exists(folder)
                    ? Directory.GetFiles(folder, "Description.txt", SearchOption.AllDirectories) : new string[0];
                foreach (var descriptionFile in descriptionFiles)
                {
                    var descriptor = ParsePluginDescriptionFile(descriptionFile);
                    // The system name is compared with the installed names ignoring case.
                    descriptor.Installed = installed.Contains(descriptor.SystemName, StringComparer.InvariantCultureIgnoreCase);
                    // Only dlls directly in that plug-in's folder are loaded, and all of them, so
                    // the plug-in's own dependencies are loaded too.
                    foreach (var dll in Directory.GetFiles(Path.GetDirectoryName(descriptionFile), "*.dll"))
                    {
                        var assembly = Load(dll);
                        // FileName is compared with the whole file name including the extension,
                        // for example Acme.Plugin.Payments.dll.
                        if (Path.GetFileName(dll).Equals(descriptor.PluginFileName, StringComparison.InvariantCultureIgnoreCase))
                            descriptor.ReferencedAssembly = assembly;
                    }
                    // A missing or misnamed FileName stops the whole load with an exception.
                    if (descriptor.ReferencedAssembly == null)
                        throw new Exception(string.Format("The plugin '{0}' has no assembly '{1}'", descriptor.SystemName, descriptor.PluginFileName));
                    // First throws when the assembly holds no concrete IPlugin class; if two
                    // exist, the first one listed is taken.
                    descriptor.PluginType = descriptor.ReferencedAssembly.GetTypes()
                        .First(t => typeof(IPlugin).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
                    plugins.Add(descriptor);
                }
                _referencedPlugins = plugins;
            }
        }

        /// <summary>
        /// Loads an assembly of a plug-in folder; one that is loaded already or that the bin folder holds is taken from there
        /// </summary>
        private static Assembly Load(string dll)
        {
            // Reads the assembly name from the file without loading it.
            var name = AssemblyName.GetAssemblyName(dll);
            // Matched by simple name only, so an assembly already loaded is reused whatever its
            // version.
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name);
            if (assembly != null)
                return assembly;
            var binFolder = HostingEnvironment.IsHosted ? HostingEnvironment.MapPath("~/bin") : AppDomain.CurrentDomain.BaseDirectory;
            // When the bin folder holds a file of the same name, loading by name makes the bin
            // copy the one used.
            if (File.Exists(Path.Combine(binFolder, Path.GetFileName(dll))))
                return Assembly.Load(name);
            assembly = Assembly.LoadFrom(dll);
            // Registers the assembly so views can be compiled against it; BuildManager accepts
            // this only during the pre-start phase.
            if (HostingEnvironment.IsHosted)
                BuildManager.AddReferencedAssembly(assembly);
            return assembly;
        }

        /// <summary>
        /// Reads a Description.txt: "Key: value" lines
        /// </summary>
        public static PluginDescriptor ParsePluginDescriptionFile(string filePath)
        {
            var descriptor = new PluginDescriptor();
            foreach (var line in File.ReadAllLines(filePath))
            {
                // Splits at the first colon, so "FriendlyName: A: B" gives the key FriendlyName
                // and the value "A: B". Lines without a colon are skipped. Keys are
                // case-sensitive, and unknown keys are ignored.
                var separatorIndex = line.IndexOf(':');
                if (separatorIndex == -1)
                    continue;
                var key = line.Substring(0, separatorIndex).Trim();
                var value = line.Substring(separatorIndex + 1).Trim();
                switch (key)
                {
                    case "Group": descriptor.Group = value; break;
                    case "FriendlyName": descriptor.FriendlyName = value; break;
                    case "SystemName": descriptor.SystemName = value; break;
                    case "Version": descriptor.Version = value; break;
                    case "Author": descriptor.Author = value; break;
                    // A value that is not a number gives 0.
                    case "DisplayOrder": descriptor.DisplayOrder = int.TryParse(value, out var order) ? order : 0; break;
                    case "FileName": descriptor.PluginFileName = value; break;
                    case "LimitedToStores":
                        // "1, 3" adds stores 1 and 3 and skips empty entries; a non-numeric id
                        // makes int.Parse throw. Repeated LimitedToStores lines add up, while
                        // other repeated keys keep their last value.
                        foreach (var storeId in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                            descriptor.LimitedToStores.Add(int.Parse(storeId.Trim()));
                        break;
                }
            }
            return descriptor;
        }

        public static void MarkPluginAsInstalled(string systemName)
        {
            SetInstalled(systemName, true);
        }

        public static void MarkPluginAsUninstalled(string systemName)
        {
            SetInstalled(systemName, false);
        }

        private static void SetInstalled(string systemName, bool installed)
        {
            // A null or empty name throws.
            if (string.IsNullOrEmpty(systemName))
                throw new ArgumentNullException(nameof(systemName));

            lock (_synLock)
            {
                // Removes any existing entry ignoring case, then appends the name when installing,
                // so the file never holds the name twice.
                var names = GetInstalledPluginNames().Where(n => !n.Equals(systemName, StringComparison.InvariantCultureIgnoreCase)).ToList();
                if (installed)
                    names.Add(systemName);
                var filePath = CommonHelper.MapPath(InstalledPluginsFilePath);
                // Creates the folder when it is missing; this does nothing if it already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.WriteAllLines(filePath, names);
                // Updates cached descriptors only once they are loaded; before that, Initialize
                // reads the rewritten file itself.
                foreach (var descriptor in (_referencedPlugins ?? new List<PluginDescriptor>()).Where(p => p.SystemName.Equals(systemName, StringComparison.InvariantCultureIgnoreCase)))
                    descriptor.Installed = installed;
            }
        }

        private static IList<string> GetInstalledPluginNames()
        {
            var filePath = CommonHelper.MapPath(InstalledPluginsFilePath);
            // Trims each line and drops blank ones; a missing file means no plug-in is installed.
            return File.Exists(filePath)
                ? File.ReadAllLines(filePath).Select(l => l.Trim()).Where(l => l.Length > 0).ToList()
                : new List<string>();
        }
    }
}
