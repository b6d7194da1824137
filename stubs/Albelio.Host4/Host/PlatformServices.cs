// Stand-in for the later platform version: its engine.
using Albelio.Core.Infrastructure;

namespace Albelio.Host4;

/// <summary>
/// Resolves from the services of the current request, or of the host outside a request
/// </summary>
public class AlbelioEngine(IServiceProvider services) : IEngine
{
    public T Resolve<T>() where T : class =>
        (services.GetRequiredService<IHttpContextAccessor>().HttpContext?.RequestServices ?? services).GetRequiredService<T>();
}
