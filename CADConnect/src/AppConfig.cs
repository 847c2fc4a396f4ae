/*
 * Loads the application's settings from a JSON file beside the executing assembly and shares them
 * as one lazily created instance. The first read of Instance runs Load once through Lazy, whose
 * default mode also makes concurrent first callers wait for that single run. Each failure path in
 * Load shows an error dialog and returns null, and the factory then falls back to a default
 * instance whose path properties are null. The instance returned by Load gets Load's own logger.
 */
using CADConnect.Implementations;
using CADConnect.Interfaces;
using DevExpress.Xpf.Core;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace CADConnect
{
    public class AppConfig
    {

        // JSON‐backed properties
        public string BrilaRixEXEPath { get; set; }
        public string BrilaRixDBPath { get; set; }

        // A logger instance (not serialized)
        private ILogger _logger;

        // Private ctor
        private AppConfig()
        {
            // The constructor creates the logger, so the default instance built on the fallback
            // path also has one.
            _logger = new Logger();
        }

        private static readonly string ConfigFileName = "config.json";

        // Thread‐safe singleton
        private static readonly Lazy<AppConfig> _instance = new Lazy<AppConfig>(() =>
        {
            // 1) try to load from config.json
            var cfg = Load();
            // A null here means Load has already shown its error dialog, so no further message is
            // needed before the defaults are used.
            if (cfg != null)
            {
                // wire up logger if missing
                if (cfg._logger == null)
                    cfg._logger = new Logger();
                return cfg;
            }

            // fallback to defaults if load failed
            return new AppConfig();
        });

        // Singleton accessor
        public static AppConfig Instance => _instance.Value;

        /// <summary>
        /// Reads config.json from the assembly's folder and populates a new AppConfig.
        /// Returns null on error.
        /// </summary>
        public static AppConfig Load()
        {
            try
            {
                // Build the path to <AssemblyFolder>\config.json
                var baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Resolving against the assembly's directory rather than the working directory
                // means the file is found however the process was started.
                var configPath = Path.Combine(baseDir, ConfigFileName);

                var logger = new Logger();
                logger.LogInfo("Loading configuration from: " + configPath);

                // A missing file is reported with a dialog and a null result rather than an
                // exception.
                if (!File.Exists(configPath))
                {
                    DXMessageBox.Show(
                        "Configuration file not found:\n" + configPath,
                        "Config Error",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return null;
                }

                var json = File.ReadAllText(configPath);
                logger.LogInfo(json);        // logs the raw JSON

                // Deserialize into a new AppConfig
                var cfg = JsonConvert.DeserializeObject<AppConfig>(json);
                // Json.NET returns null for empty or literal-null JSON, while malformed JSON
                // throws and ends up in the catch below.
                if (cfg != null)
                {
                    // The logger used during loading replaces whatever the constructor created, so
                    // the returned instance keeps logging through it.
                    cfg._logger = logger;
                    logger.LogInfo($"Loaded configuration: {cfg.BrilaRixEXEPath}, {cfg.BrilaRixDBPath}");
                    return cfg;
                }
                else
                {
                    DXMessageBox.Show(
                        "Configuration file is empty or invalid.",
                        "Config Error",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including path, I/O and JSON errors, is shown to the user and
                // turned into a null result.
                DXMessageBox.Show(
                    "Error loading configuration:\n" + ex.Message,
                    "Config Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return null;
            }
        }

    }
}
