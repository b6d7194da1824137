using System;
using System.Web.Mvc;

namespace Albelio.Web.Framework
{
    /// <summary>
    /// Marks whether an action is open even to a customer who may not browse the public store (ignore: open). The
    /// program has no closed store, so every action is open; the mark is kept for the pages that set it
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class PublicStoreAllowNavigationAttribute : FilterAttribute
    {
        public PublicStoreAllowNavigationAttribute(bool ignore = false)
        {
            this.IgnoreFilter = ignore;
        }

        public bool IgnoreFilter { get; }
    }
}
