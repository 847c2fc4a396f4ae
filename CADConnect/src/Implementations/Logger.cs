/*
 * Appends timestamped lines to text files in the folder holding the executing assembly. Errors go
 * to ErrorLog.txt with the exception message and stack trace, and other messages go to Log.txt.
 * Any failure to write is ignored.
 */
using CADConnect.Interfaces;
using System;
using System.IO;
using System.Reflection;

namespace CADConnect.Implementations
{
    internal class Logger : ILogger
    {
        /// <summary>
        /// The property is public and settable, so the log folder can be changed after
        /// construction; both methods read it on each call.
        /// </summary>
        public string ExecutablesDirectory { get; set; }
        public Logger()
        {

            // Get the Executables directory path
            string currentDir = Assembly.GetExecutingAssembly().Location;
            ExecutablesDirectory = Path.GetDirectoryName(currentDir);
        }

        public void LogError(Exception ex = null, string message = null)
        {
            try
            {
                string logFilePath = Path.Combine(ExecutablesDirectory, "ErrorLog.txt");
                // Uses local time. A null exception leaves its message and stack trace parts
                // empty, but the separators are still written.
                string logMessage = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {message} - {ex?.Message}\r\n{ex?.StackTrace}\r\n\r\n";
                // AppendAllText creates the file when it is absent and opens and closes it for
                // each entry.
                File.AppendAllText(logFilePath, logMessage);
            }
            catch
            {
                // Silently fail if logging fails (to avoid recursive exceptions)
            }
        }

        public void LogInfo(string message)
        {
            try
            {
                string logFilePath = Path.Combine(ExecutablesDirectory ,"Log.txt");
                string logMessage = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {message}\r\n";
                File.AppendAllText(logFilePath, logMessage);
            }
            catch
            {
                // Silently fail if logging fails (to avoid recursive exceptions)
            }
        }
    }
}
