using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CADConnect.Utils
{
    /// <summary>
    /// Writes one value per line without quoting any field.
    /// </summary>
    class CSVUtil
    {
        /// <summary>
        /// Write a List<String> to a CSV filepath
        /// </summary>
        /// <param name="filePath">
        /// This filepath to write the data to. Will overwrite any existing file.
        /// </param>
        /// <param name="data">
        /// Each string in the list will be a new line in the CSV file
        /// </param>
        public static void WriteToCSV(String filePath, List<String> data)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    foreach (var item in data)
                    {
                        // Commas are removed rather than quoted, so "a,b" is written as "ab". A
                        // null item becomes an empty line.
                        string csvValue = item?.Replace("\"", "\"\"")
                                             .Replace(",", "");
                        writer.WriteLine(csvValue ?? "");
                    }
                }
            }
            catch (Exception ex)
            {

                // Any I/O failure is rethrown with context, and the original exception is kept as
                // the inner exception.
                throw new Exception("Error exporting to CSV: " + ex.Message, ex);
            }
        }
    }
}
