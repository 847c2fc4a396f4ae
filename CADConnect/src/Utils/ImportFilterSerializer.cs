/*
 * Stores an ImportFilter as indented JSON in ImportFilter.json beside the executing assembly,
 * using Newtonsoft.Json. A custom resolver drops the Layers property both when writing and when
 * reading. Save and Load log any exception through a new Logger instead of throwing. Load returns
 * null when the file is missing, unreadable or invalid, so callers must handle null.
 */
using CADConnect.Implementations;
using CADConnect.Interfaces;
using CADConnect.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CADConnect.Utils
{
    public static class ImportFilterSerializer
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            ContractResolver = new IgnoreLayersResolver()
        };

        /// <summary>
        /// The path is recomputed on each access from the executing assembly's location.
        /// </summary>
        private static string FilePath =>
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ImportFilter.json");

        public static void Save(ImportFilter filter)
        {
            try
            {
                string json = JsonConvert.SerializeObject(filter, _settings);
                File.WriteAllText(FilePath, json);
            }
            catch (Exception ex)
            {
                new Logger().LogError(ex, "Error saving ImportFilter");
            }
        }

        public static ImportFilter Load()
        {
            try
            {
                if (!File.Exists(FilePath)) return null;

                string json = File.ReadAllText(FilePath);
                // Because Layers is left out of the contract, any Layers entry in the file is
                // ignored, and the loaded filter's Layers stays null.
                return JsonConvert.DeserializeObject<ImportFilter>(json, _settings);
            }
            catch (Exception ex)
            {
                new Logger().LogError(ex, "Error loading ImportFilter");
                return null;
            }
        }
        private class IgnoreLayersResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override IList<Newtonsoft.Json.Serialization.JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                // The name test ignores case and applies to every type the resolver builds a
                // contract for, not only ImportFilter.
                return base.CreateProperties(type, memberSerialization)
                           .Where(p => !string.Equals(p.PropertyName, "Layers", StringComparison.OrdinalIgnoreCase))
                           .ToList();
            }
        }
    }
}
