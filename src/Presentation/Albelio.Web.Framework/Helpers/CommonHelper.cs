using System.Web;
using Albelio.Core;

namespace Albelio.Web.Helpers
{
    /// <summary>
    /// Helpers of the web pages
    /// </summary>
    public partial class CommonHelper
    {
        public const string LogoPath = "~/Content/Images/logo.png";

        /// <summary>
        /// The store's logo (Content/Images/logo.png): its URL, or the path of its file for a document to embed
        /// </summary>
        public virtual string Logo(bool url)
        {
            return url ? VirtualPathUtility.ToAbsolute(LogoPath) : Albelio.Core.CommonHelper.MapPath(LogoPath);
        }
    }
}
