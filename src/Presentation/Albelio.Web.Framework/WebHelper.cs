using Albelio.Core;

namespace Albelio.Web.Framework
{
    /// <summary>
    /// Web helper
    /// </summary>
    public partial class WebHelper : IWebHelper
    {
    }
}
