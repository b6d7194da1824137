// Stand-in for Microsoft.AspNet.Web.Optimization (not served): the members BundleConfig calls.
// A bundle is kept as its list of virtual paths; nothing is minified.
using System.Collections.Generic;

namespace System.Web.Optimization
{
    public class Bundle
    {
        protected Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public string Path { get; }

        public IList<string> Files { get; } = new List<string>();

        public Bundle Include(params string[] virtualPaths)
        {
            foreach (var path in virtualPaths)
                Files.Add(path);
            return this;
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection : List<Bundle>
    {
    }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();

        /// <summary>
        /// Only stored; set true, the real library bundles and minifies.
        /// </summary>
        public static bool EnableOptimizations { get; set; }
    }
}
