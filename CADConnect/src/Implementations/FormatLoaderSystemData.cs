/*
 * Reads label formats and printer types from a SQL Server Compact database file. The public
 * constructor builds the connection from the database path in AppConfig, and the internal one
 * takes a full connection string. Each Get method opens its own connection, maps each row into a
 * model, and logs instead of throwing. A failure therefore returns whatever rows were read before
 * it, possibly none.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using CADConnect.Interfaces;
using CADConnect.Models;

namespace CADConnect.Implementations
{
    internal class FormatLoaderSystemData : IFormatLoader
    {
        private readonly string _connectionString;
        private ILogger _logger;

        public FormatLoaderSystemData()
        {
            _logger = new Logger();

            AppConfig config = AppConfig.Instance;
            // Path to the SDF file
            _connectionString = "Data Source=" + config.BrilaRixDBPath;
            
        }

        /// <summary>
        /// Reads from the database the connection string names instead of the one config.json
        /// gives.
        /// </summary>
        internal FormatLoaderSystemData(string connectionString)
        {
            _logger = new Logger();
            _connectionString = connectionString;
        }

        public List<Format> GetFormats()
        {
            var formats = new List<Format>();
            try
            {
                // The connection string is written to Log.txt on every call.
                _logger.LogInfo("Loading Formats");
                _logger.LogInfo("Connection String: " + _connectionString);
                using (var conn = new SqlCeConnection(_connectionString))
                {
                    conn.Open();
                    using (var cmd = new SqlCeCommand("SELECT Id, Name, Label_Height, Label_Width, PrinterType FROM Format", conn))
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int id = reader.GetInt32(0);
                            // GetString throws on a null name, which ends the loop and drops the
                            // remaining rows.
                            string name = reader.GetString(1);
                            // GetFloat performs no type conversion, so the column must hold a
                            // 4-byte real. Any other type throws and ends the read at this row.
                            double labelHeight = reader.GetFloat(2);
                            double labelWidth = reader.GetFloat(3);
                            // In the default unchecked context the int is narrowed to a byte and
                            // wraps above 255; for example, 300 becomes 44.
                            byte printerType = (byte)reader.GetInt32(4);
                            formats.Add(new Format
                            {
                                Id = id,
                                Name = name,
                                LabelHeight = labelHeight,
                                LabelWidth = labelWidth,
                                PrinterType = printerType
                            });
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // The exception is logged and swallowed, so callers cannot tell a failed load from
                // an empty table.
                _logger.LogError(ex, "Error Loading Formats" + ex.Message);
            }

            return formats;
        }

        public List<PrinterType> GetPrinterTypes()
        {
            var printerTypes = new List<PrinterType>();
            try
            {
                _logger.LogInfo("Loading Printer Types");
                _logger.LogInfo("Connection String: " + _connectionString);
                using (var conn = new SqlCeConnection(_connectionString))
                {
                    conn.Open();
                    using (var cmd = new SqlCeCommand("SELECT Id, Name, PrinterGroup FROM PrinterType", conn))
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The same narrowing applies to the id: values above 255 wrap.
                            byte id = (byte)reader.GetInt32(0);
                            string name = reader.GetString(1);
                            string printerGroup = reader.GetString(2);
                            
                            printerTypes.Add(new PrinterType { Id = id, Name = name, PrinterGroup = printerGroup });
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // As with formats, a failure yields the printer types read so far and is only
                // logged.
                _logger.LogError(ex, "Error Loading Printer Types" + ex.Message);
            }
            return printerTypes;
        }
    }
}
