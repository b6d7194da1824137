using Autofac;

namespace Albelio.Core.Infrastructure.DependencyManagement
{
    /// <summary>
    /// Registers services of a part in the container
    /// </summary>
    public interface IDependencyRegistrar
    {
        void Register(ContainerBuilder builder, ITypeFinder typeFinder);

        int Order { get; }
    }
}
