using System;
using System.Collections.Generic;
using System.Reflection;

namespace Albelio.Core.Infrastructure
{
    /// <summary>
    /// Finds the types of the program's assemblies
    /// </summary>
    public interface ITypeFinder
    {
        IList<Assembly> GetAssemblies();

        IEnumerable<Type> FindClassesOfType<T>(bool onlyConcreteClasses = true);

        IEnumerable<Type> FindClassesOfType(Type assignTypeFrom, bool onlyConcreteClasses = true);
    }
}
