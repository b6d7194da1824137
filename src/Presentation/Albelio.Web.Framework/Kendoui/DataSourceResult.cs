using System.Collections;

namespace Albelio.Web.Framework.Kendoui
{
    /// <summary>
    /// A page of rows for a grid
    /// </summary>
    public class DataSourceResult
    {
        public IEnumerable Data { get; set; }

        public int Total { get; set; }
    }
}
