using System.ComponentModel;
using Albelio.Core.Infrastructure;
using Albelio.Services.Localization;

namespace Albelio.Web.Framework
{
    /// <summary>
    /// The display name of a model property: a locale resource
    /// </summary>
    public class AlbelioResourceDisplayName : DisplayNameAttribute
    {
        public AlbelioResourceDisplayName(string resourceKey) : base(resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public string ResourceKey { get; set; }

        public override string DisplayName => EngineContext.Current.Resolve<ILocalizationService>().GetResource(ResourceKey);
    }
}
