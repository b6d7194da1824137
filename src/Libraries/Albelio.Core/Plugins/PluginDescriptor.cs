using System;
using System.Collections.Generic;
using System.Reflection;
using Albelio.Core.Infrastructure;

namespace Albelio.Core.Plugins
{
    /// <summary>
    /// A plug-in as its Description.txt describes it, with the assembly and type that hold it
    /// </summary>
    public class PluginDescriptor
    {
        public virtual string PluginFileName { get; set; }

        public virtual Type PluginType { get; set; }

        public virtual Assembly ReferencedAssembly { get; internal set; }

        public virtual string Group { get; set; }

        public virtual string FriendlyName { get; set; }

        public virtual string SystemName { get; set; }

        public virtual string Version { get; set; }

        public virtual string Author { get; set; }

        public virtual int DisplayOrder { get; set; }

        public virtual bool Installed { get; set; }

        /// <summary>
        /// Gets or sets the stores the plug-in is limited to (none: every store)
        /// </summary>
        public virtual IList<int> LimitedToStores { get; set; } = new List<int>();

        /// <summary>
        /// Gets the plug-in's instance, made by the container within the current request
        /// </summary>
        public virtual T Instance<T>() where T : class, IPlugin
        {
            var instance = EngineContext.Current.Resolve(PluginType) as T;
            if (instance != null)
                instance.PluginDescriptor = this;
            return instance;
        }

        public IPlugin Instance()
        {
            return Instance<IPlugin>();
        }
    }
}
