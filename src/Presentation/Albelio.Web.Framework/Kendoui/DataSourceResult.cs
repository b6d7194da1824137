using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Albelio.Web.Framework.Kendoui
{
    /// <summary>
    /// A page of rows for a grid
    /// </summary>
    public class DataSourceResult
    {
        public IEnumerable Data { get; set; }

        public int Total { get; set; }

        public object Errors { get; set; }
    }

    public static class ModelStateExtensions
    {
        /// <summary>
        /// The model state's errors as a grid answers them: { field: { errors: [messages] } }
        /// </summary>
        public static object SerializeErrors(this ModelStateDictionary modelStateDictionary)
        {
            return modelStateDictionary.Where(entry => entry.Value.Errors.Any())
                .ToDictionary(entry => entry.Key, entry => new Dictionary<string, object> { { "errors", entry.Value.Errors.Select(e => e.ErrorMessage).ToArray() } });
        }
    }
}
