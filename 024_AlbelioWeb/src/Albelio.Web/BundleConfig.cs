/*
 * Registers the script and style bundles that the views reference by virtual path. Vendor
 * libraries get their own bundles, and the site's scripts and theme files are grouped under ~/app
 * names.
 */
using System.Web;
using System.Web.Optimization;

namespace Albelio.Web
{
	public class BundleConfig
	{
		public static void RegisterBundles(BundleCollection bundles)
		{
			// The {version} token matches the version number in the jQuery file name, so the
			// bundle path does not change when the file is replaced with a newer version.
			bundles.Add(
				new ScriptBundle("~/bundles/jquery").Include(
				"~/Scripts/jquery-{version}.js"));
			bundles.Add(
				new ScriptBundle("~/bundles/jqueryval").Include(
				   "~/Scripts/jquery.validate*"));
			bundles.Add(
				new ScriptBundle("~/bundles/modernizr").Include(
				   "~/Scripts/modernizr-*"));
			bundles.Add(
				new ScriptBundle("~/bundles/bootstrapjs").Include(
				   "~/Scripts/bootstrap.min.js",
				   "~/Scripts/respond.js"));
			bundles.Add(
				new StyleBundle("~/Content/bootstrapcss").Include(
				   "~/Content/bootstrap.min.css",
				   "~/Content/font-awesome.min.css"));

			// This value is the theme folder segment used in the app bundle paths. For example,
			// "v1" gives ~/Themes/v1/Content/Site.css, so changing it switches every themed file
			// at once.
			string siteColors = "v1";

			bundles.Add(
				 new ScriptBundle("~/app/script").Include(
					 $"~/Themes/{siteColors}/Scripts/scrolltopcontrol.js", 
					 "~/Scripts/public.ajaxcart.js", 
					 "~/Scripts/public.common.js",
					 "~/Scripts/jquery.contenthover.min.js",
					 $"~/Themes/{siteColors}/Scripts/custom.js"
					 ));

			bundles.Add(
                   new StyleBundle("~/app/css").Include(
					   $"~/Themes/{siteColors}/Content/animate.min.css",
					   $"~/Themes/{siteColors}/Content/Site.css"));


			// With optimizations off, each bundle renders as separate, unminified file references
			// instead of one combined response.
			BundleTable.EnableOptimizations = false;
		}
	}
}
