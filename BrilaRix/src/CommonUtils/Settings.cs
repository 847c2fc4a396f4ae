/*
 * Reads and writes named settings files in a per-user folder under the roaming application data
 * directory, either as raw bytes or as key=value text lines. The folder path is rebuilt, and
 * created if needed, on every lookup. Changing the static SettingsFolder therefore redirects all
 * later reads and writes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using BrilaRix.PrintDoc.Utils;

namespace BrilaRix.CommonUtils
{
    /// <summary>
    /// Per-user settings files under the roaming AppData folder, in BrilaRix and then
    /// SettingsFolder.
    /// </summary>
    public class Settings
    {
        public static string SettingsFolder = "Settings";
        public string DefaultComPort { get; set; }
       
        protected static Settings Instance = new Settings();

        public static Settings GetInstance()
        {
            return Instance;
        }

        protected Settings()
        {
        }
        public byte[] GetSettings(string name)
        {
            var path = GetFilePath(name);

            try
            {
                using (var reader = File.OpenRead(path))
                {
                    byte[] data = new byte[reader.Length];
                    // A single Read must fill the buffer. A short read throws, and the handler
                    // below turns that into null like any other failure.
                    if (reader.Read(data, 0, data.Length) != data.Length)
                        throw new Exception("Cannot read file: " + path);
                    return data;
                }
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SaveSettings(string name, byte[] data)
        {
            var path = GetFilePath(name);
            // File.Create replaces an existing file, and failures here propagate to the caller.
            using (var writer = File.Create(path))
            {
                writer.Write(data, 0, data.Length);
            }
        }

        public Dictionary<string, string> GetTextSettings(string name)
        {
            var data = new Dictionary<string, string>();
            // Unlike GetSettings, this throws when the file is missing.
            using (StreamReader file = File.OpenText(GetFilePath(name)))
            {
                string line;
                while ((line = file.ReadLine()) != null)
                {
                    // Each line is split at the first '=', so "a=b=c" gives key "a" and value
                    // "b=c". A line with no '=', or one starting with '=', becomes a key with a
                    // null value. Repeated keys keep the last value read.
                    int i = line.IndexOf('=');
                    string key = line;
                    string value = null;
                    if (i > 0)
                    {
                        key = line.Substring(0, i);
                        value = line.Substring(i + 1);
                    }
                    data[key] = value;
                }
                return data;
            }
        }

        public void SaveTextSettings(string name, Dictionary<string, string> data)
        {
            string path = GetFilePath(name);

            var lines = new List<string>();
            foreach (var pair in data)
            {
                // Null values are dropped, so {port: COM3, flag: null} writes one line, port=COM3,
                // and a key read back with a null value disappears on save.
                if (pair.Value != null)
                {
                    lines.Add(pair.Key + "=" + pair.Value);
                }
            }

            File.WriteAllLines(path, lines);
        }

        protected string GetFilePath(string name)
        {
            return GetSettingsDir() + "\\" + name;
        }

        protected string GetSettingsDir()
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BrilaRix\\" + SettingsFolder;
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return dir;
        }
    }
}
