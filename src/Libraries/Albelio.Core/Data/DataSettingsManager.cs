/*
 * Holds the database provider and connection string, loaded from a plain text file of "Key: value"
 * lines. When the file is absent, the returned settings have both values null.
 */
using System;
using System.IO;

namespace Albelio.Core.Data
{
    /// <summary>
    /// Data settings (the database connection)
    /// </summary>
    public partial class DataSettings
    {
        public string DataProvider { get; set; }

        public string DataConnectionString { get; set; }
    }

    /// <summary>
    /// Reads the data settings from ~/App_Data/Settings.txt (lines "DataProvider: ..." and "DataConnectionString: ...");
    /// a program without the file has no database connection
    /// </summary>
    public partial class DataSettingsManager
    {
        protected const char separator = ':';
        protected const string filename = "Settings.txt";

        public virtual DataSettings LoadSettings(string filePath = null)
        {
            // With no path given, the file is looked for in the App_Data folder resolved by
            // CommonHelper.MapPath.
            filePath = filePath ?? Path.Combine(CommonHelper.MapPath("~/App_Data/"), filename);
            var settings = new DataSettings();
            if (!File.Exists(filePath))
                return settings;

            foreach (var line in File.ReadAllLines(filePath))
            {
                // Only the first colon splits a line, so a value may contain colons of its own.
                var index = line.IndexOf(separator);
                // Lines without a colon and unknown keys are ignored. If a key is repeated, the
                // later line wins.
                if (index < 0)
                    continue;
                var key = line.Substring(0, index).Trim();
                // "DataProvider: sqlserver" gives the key "DataProvider" and the value
                // "sqlserver", matched without regard to case.
                var value = line.Substring(index + 1).Trim();
                if (key.Equals("DataProvider", StringComparison.OrdinalIgnoreCase))
                    settings.DataProvider = value;
                else if (key.Equals("DataConnectionString", StringComparison.OrdinalIgnoreCase))
                    settings.DataConnectionString = value;
            }
            return settings;
        }
    }
}
