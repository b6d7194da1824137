using System.ComponentModel;
using Albelio.Core.Infrastructure;
using Albelio.Services.Localization;

namespace Albelio.Web.Framework
{
    /// <summary>
    /// A display name read from the locale resource of the given key
    /// </summary>
    public class AlbelioResourceDisplayName : DisplayNameAttribute
    {
        public AlbelioResourceDisplayName(string resourceKey)
            : base(resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public string ResourceKey { get; set; }

        public override string DisplayName => EngineContext.Current.Resolve<ILocalizationService>().GetResource(ResourceKey);
    }
}
