// Stand-in for Autofac.Mvc5 (not served): the MVC dependency resolver with one lifetime scope a request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using Autofac;
using Autofac.Builder;
using Autofac.Features.Scanning;

namespace Autofac.Integration.Mvc
{
    public class AutofacDependencyResolver : IDependencyResolver
    {
        public const string RequestTag = "AutofacWebRequest";
        private readonly ILifetimeScope _container;

        public AutofacDependencyResolver(ILifetimeScope container)
        {
            _container = container;
        }

        public static AutofacDependencyResolver Current => DependencyResolver.Current as AutofacDependencyResolver;

        /// <summary>
        /// The scope of the current request, begun on first use and ended by <see cref="EndRequest"/>
        /// </summary>
        public ILifetimeScope RequestLifetimeScope
        {
            get
            {
                var items = HttpContext.Current?.Items;
                // Without an HttpContext, this stub returns the root container. Autofac.Mvc5
                // throws InvalidOperationException there instead.
                if (items == null)
                    return _container;
                if (!(items[typeof(ILifetimeScope)] is ILifetimeScope scope))
                    items[typeof(ILifetimeScope)] = scope = _container.BeginLifetimeScope(RequestTag);
                return scope;
            }
        }

        public static void EndRequest(HttpContext context)
        {
            (context?.Items[typeof(ILifetimeScope)] as ILifetimeScope)?.Dispose();
        }

        public object GetService(Type serviceType)
        {
            return RequestLifetimeScope.ResolveOptional(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            var enumerableType = typeof(IEnumerable<>).MakeGenericType(serviceType);
            return (IEnumerable<object>)RequestLifetimeScope.Resolve(enumerableType);
        }
    }

    public static class RegistrationExtensions
    {
        /// <summary>
        /// Registers every controller of the assemblies as itself
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterControllers(
            this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            return builder.RegisterAssemblyTypes(controllerAssemblies)
                .Where(t => typeof(IController).IsAssignableFrom(t) && !t.IsAbstract
                    && t.Name.EndsWith("Controller", StringComparison.Ordinal));
        }
    }
}
