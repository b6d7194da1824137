using System;
using Albelio.Core.Infrastructure.DependencyManagement;

namespace Albelio.Core.Infrastructure
{
    /// <summary>
    /// The engine: builds the container and resolves services
    /// </summary>
    public interface IEngine
    {
        ContainerManager ContainerManager { get; }

        void Initialize();

        T Resolve<T>() where T : class;

        object Resolve(Type type);

        T[] ResolveAll<T>();
    }
}
