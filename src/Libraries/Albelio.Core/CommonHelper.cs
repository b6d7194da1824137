using System;
using System.IO;
using System.Web.Hosting;

namespace Albelio.Core
{
    /// <summary>
    /// Common helper
    /// </summary>
    public static partial class CommonHelper
    {
        /// <summary>
        /// Maps a virtual path to a physical disk path; outside a web host, relative to the application's base folder
        /// </summary>
        public static string MapPath(string path)
        {
            if (HostingEnvironment.IsHosted)
                return HostingEnvironment.MapPath(path);

            var baseDirectory = BaseDirectory ?? AppDomain.CurrentDomain.BaseDirectory;
            path = path.Replace("~/", "").TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
            return Path.Combine(baseDirectory, path);
        }

        /// <summary>
        /// Gets or sets the folder that stands for "~/" outside a web host
        /// </summary>
        public static string BaseDirectory { get; set; }
    }
}
