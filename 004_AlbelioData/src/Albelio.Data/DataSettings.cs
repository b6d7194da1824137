using System.Collections.Generic;
using FluentMigrator.Runner.Initialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Albelio.Data
{
    /// <summary>
    /// Represents data settings
    /// </summary>
    public class DataSettings : IConnectionStringAccessor
    {
        public DataSettings()
        {
            RawDataSettings = new Dictionary<string, string>();
        }
        
        /// <summary>
        /// Database connection string
        /// </summary>
        [JsonProperty(PropertyName = "DataConnectionString")]
        public string ConnectionString { get; set; }

        /// <summary>
        /// Data provider
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public DataProviderType DataProvider { get; set; }
        
        public int? SQLCommandTimeout { get; set; }
        
        /// <summary>
        /// A dictionary of all settings in the file
        /// </summary>
        public IDictionary<string, string> RawDataSettings { get; }

        /// <summary>
        /// Gets a value indicating whether settings are valid (all required values are specified)
        /// </summary>
        [JsonIgnore]
        public bool IsValid => DataProvider != DataProviderType.Unknown && !string.IsNullOrEmpty(ConnectionString);
    }
}
