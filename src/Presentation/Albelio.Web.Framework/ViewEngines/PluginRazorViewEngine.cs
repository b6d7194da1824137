/*
 * Lets code name a plug-in's view by its assembly and folder instead of its path. FindView and
 * FindPartialView both pass the name through GetPluginViewPath, which rewrites such a name into
 * the plug-in's ~/Plugins path, and hand the result to the ordinary Razor lookup.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core.Plugins;

namespace Albelio.Web.Framework.ViewEngines
{
    /// <summary>
    /// Razor view engine that also finds a plug-in view named "{plug-in assembly}.Views.{folder}.{view}":
    /// ~/Plugins/{SystemName}/Views/{folder}/{view}.cshtml
    /// </summary>
    public class PluginRazorViewEngine : RazorViewEngine
    {
        protected virtual string GetPluginViewPath(string viewName)
        {
            var index = viewName?.IndexOf(".Views.", StringComparison.Ordinal) ?? -1;
            // A name without ".Views.", or one that already holds a path, is passed on unchanged.
            // So is one whose assembly belongs to no referenced plug-in.
            if (index < 0 || viewName.Contains("/"))
                return viewName;
            var assemblyName = viewName.Substring(0, index);
            var plugin = PluginManager.ReferencedPlugins.FirstOrDefault(p => p.ReferencedAssembly.GetName().Name == assemblyName);
            if (plugin == null)
                return viewName;
            // Skips the seven characters of ".Views." and turns each remaining dot into a folder:
            // "My.Plugin.Views.Admin.Configure" becomes
            // ~/Plugins/{SystemName}/Views/Admin/Configure.cshtml.
            return string.Format("~/Plugins/{0}/Views/{1}.cshtml", plugin.SystemName, viewName.Substring(index + 7).Replace('.', '/'));
        }

        public override ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache)
        {
            return base.FindView(controllerContext, GetPluginViewPath(viewName), masterName, useCache);
        }

        public override ViewEngineResult FindPartialView(ControllerContext controllerContext, string partialViewName, bool useCache)
        {
            return base.FindPartialView(controllerContext, GetPluginViewPath(partialViewName), useCache);
        }
    }
}
