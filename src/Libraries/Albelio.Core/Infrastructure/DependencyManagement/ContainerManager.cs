using System;
using System.Linq;
using System.Threading;
using System.Web;
using Autofac;
using Autofac.Integration.Mvc;

namespace Albelio.Core.Infrastructure.DependencyManagement
{
    /// <summary>
    /// Resolves from the container, within the current request's lifetime scope when there is one
    /// </summary>
    public class ContainerManager
    {
        public ContainerManager(IContainer container)
        {
            Container = container;
        }

        public virtual IContainer Container { get; }

        private static readonly AsyncLocal<ILifetimeScope> _taskScope = new AsyncLocal<ILifetimeScope>();

        /// <summary>
        /// The lifetime scope of the scheduled task that runs on this thread (set by the task manager)
        /// </summary>
        public static ILifetimeScope TaskScope
        {
            get => _taskScope.Value;
            set => _taskScope.Value = value;
        }

        public virtual ILifetimeScope Scope()
        {
            if (HttpContext.Current != null && AutofacDependencyResolver.Current != null)
                return AutofacDependencyResolver.Current.RequestLifetimeScope;
            return TaskScope ?? Container;
        }

        public virtual T Resolve<T>(string key = "") where T : class
        {
            return string.IsNullOrEmpty(key) ? Scope().Resolve<T>() : Scope().ResolveKeyed<T>(key);
        }

        public virtual object Resolve(Type type)
        {
            return Scope().Resolve(type);
        }

        public virtual T[] ResolveAll<T>()
        {
            return Scope().Resolve<System.Collections.Generic.IEnumerable<T>>().ToArray();
        }

        /// <summary>
        /// Creates an instance of a type that is not registered, its constructor's parameters resolved
        /// </summary>
        public virtual object ResolveUnregistered(Type type)
        {
            foreach (var constructor in type.GetConstructors())
            {
                try
                {
                    var parameters = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
                    return constructor.Invoke(parameters);
                }
                catch (Autofac.Core.DependencyResolutionException)
                {
                }
            }
            throw new InvalidOperationException("No constructor of " + type + " could be satisfied.");
        }
    }
}
