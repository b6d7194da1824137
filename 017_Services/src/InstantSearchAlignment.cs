/*
 * The widget's horizontal placement choices, stored and posted as ints.
 */
using Albelio.Core.Configuration;
using Newtonsoft.Json;

namespace Albelio.Plugin.Widgets.InstantSearch;

public enum InstantSearchAlignment
{
    Left = 0,
    Center = 1,
    Right = 2
}
