using System.Collections.Generic;
using BrilaRix.Model;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// A saved smart import (.sims, JSON): the template, the data source, the placeholder mappings
    /// and the data read last.
    /// </summary>
    public class SmartImportSession
    {
        public string TemplatePath { get; set; }

        public SmartImportDataSource DataSource { get; set; }

        public List<PlaceholderMapping> PlaceholderMappings { get; set; }

        public int Version { get; set; }

        public string[,] CachedData { get; set; }

        public List<string> CachedColumnNames { get; set; }
    }
}
