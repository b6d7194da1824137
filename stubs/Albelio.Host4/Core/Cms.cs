// Stand-in for the later platform version: its widget settings that the plug-ins call.
using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Cms
{
    public partial class WidgetSettings : ISettings
    {
        /// <summary>
        /// The system names of the active widgets
        /// </summary>
        public List<string> ActiveWidgetSystemNames { get; set; } = new();
    }
}
