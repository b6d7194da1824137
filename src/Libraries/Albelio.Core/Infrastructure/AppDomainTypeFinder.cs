/*
 * Loads matching dll files from the bin and Plugins folders into the AppDomain once and caches the
 * loaded matching assemblies. It then scans their types for classes assignable to a given type or
 * implementing a given open generic. The engine uses it to find dependency registrars.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Hosting;

namespace Albelio.Core.Infrastructure
{
    /// <summary>
    /// Finds types in the program's own assemblies: those named Albelio.* or holding plug-ins, loaded from
    /// the bin folder (the web application's, or the base folder outside a web host) and its Plugins folder
    /// </summary>
    public class AppDomainTypeFinder : ITypeFinder
    {
        private IList<Assembly> _assemblies;

        protected virtual string BinFolder =>
            HostingEnvironment.IsHosted ? HostingEnvironment.MapPath("~/bin") : AppDomain.CurrentDomain.BaseDirectory;

        protected virtual bool Matches(string assemblyName)
        {
            // Example: Albelio.Services and Acme.Plugin.Payments match, Autofac does not; both
            // tests ignore case.
            return assemblyName.StartsWith("Albelio.", StringComparison.OrdinalIgnoreCase)
                || assemblyName.IndexOf(".Plugin", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public virtual IList<Assembly> GetAssemblies()
        {
            // Cached after the first call, so assemblies loaded later are not picked up.
            if (_assemblies != null)
                return _assemblies;

            var folders = new List<string> { BinFolder };
            // Outside a web host, only the base folder is searched.
            var plugins = HostingEnvironment.IsHosted ? HostingEnvironment.MapPath("~/Plugins") : null;
            if (plugins != null && Directory.Exists(plugins))
                folders.Add(plugins);
            foreach (var dll in folders.SelectMany(f => Directory.GetFiles(f, "*.dll", SearchOption.AllDirectories)))
            {
                var name = Path.GetFileNameWithoutExtension(dll);
                // Skipped when an assembly with that simple name is already loaded, so no second
                // copy is loaded from another folder.
                if (!Matches(name) || AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == name))
                    continue;
                // A dll that is not a managed assembly is ignored.
                try { Assembly.LoadFrom(dll); }
                catch (BadImageFormatException) { }
            }

            _assemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && Matches(a.GetName().Name))
                .ToList();
            return _assemblies;
        }

        public IEnumerable<Type> FindClassesOfType<T>(bool onlyConcreteClasses = true)
        {
            return FindClassesOfType(typeof(T), onlyConcreteClasses);
        }

        public virtual IEnumerable<Type> FindClassesOfType(Type assignTypeFrom, bool onlyConcreteClasses = true)
        {
            foreach (var assembly in GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }

                foreach (var t in types)
                {
                    // Interfaces are always skipped; abstract types and structs are skipped only
                    // when onlyConcreteClasses is true.
                    if (t.IsInterface || (onlyConcreteClasses && (t.IsAbstract || !t.IsClass)))
                        continue;
                    if (assignTypeFrom.IsAssignableFrom(t) || DoesTypeImplementOpenGeneric(t, assignTypeFrom))
                        yield return t;
                }
            }
        }

        protected virtual bool DoesTypeImplementOpenGeneric(Type type, Type openGeneric)
        {
            if (!openGeneric.IsGenericTypeDefinition)
                return false;
            // Checks every interface but only the direct base type. Class A : Repo<Order> matches
            // typeof(Repo<>), but class B : A is not found through its base type.
            return type.GetInterfaces().Concat(new[] { type.BaseType })
                .Any(i => i != null && i.IsGenericType && i.GetGenericTypeDefinition() == openGeneric);
        }
    }
}
