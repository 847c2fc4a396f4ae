/*
 * Converts SeriesMetadata into a Series whose Parts describe its ranges. For a character series
 * where start or stop has more than one character, each character position of Stop becomes its own
 * part, with priorities counting down from the stop length. Every other case produces a single
 * part that copies start and stop whole, with priority 1. Copies is turned into a string and the
 * remaining fields are copied directly. The class is a lazily created singleton.
 */
namespace BrilaRix.Runtime.Legacy.Metadata
{
    using BrilaRix.Model;
    using BrilaRix.Model.DocumentNs;
    using BrilaRix.Runtime.Legacy.Metadata.Model;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class LegacySeriesMetadataConverter
    {
        private static readonly object SyncRoot = new object();
        private static volatile LegacySeriesMetadataConverter _instance;

        private LegacySeriesMetadataConverter()
        {
        }

        public static LegacySeriesMetadataConverter Instance
        {
            get
            {
                if (_instance != null) return _instance;
                lock (SyncRoot)
                {
                    if (_instance == null)
                        _instance = new LegacySeriesMetadataConverter();
                }

                return _instance;
            }
        }

        public Series ConvertSeriesMetadata(SeriesMetadata metadata)
        {
            var seriesParts = new List<SeriesPart>();
            if (SeriesType.CHAR.Equals(metadata.Type))
            {
                string start = metadata.Start;
                string stop = metadata.Stop;
                // Priority starts at the stop length and drops by one per part, so the first
                // character gets the highest priority and the last gets 1.
                int priority = stop.Length;
                if (start.Length > 1 || stop.Length > 1)
                {
                    for (int i = 0; i < stop.Length; i++)
                    {
                        char charEnd = stop[i];
                        char? beginChar = null;
                        // Positions past the end of start default to 'A', and start characters
                        // beyond the stop length are ignored; start "A" with stop "ZZ" gives part
                        // A–Z at priority 2 and part A–Z at priority 1.
                        beginChar = (start.Length >= i + 1) ? start[i] : 'A';

                        seriesParts.Add(new SeriesPart
                        {
                            Asc = metadata.Ascending,
                            Start = beginChar.ToString(),
                            End = charEnd.ToString(),
                            Step = metadata.Step,
                            Type = metadata.Type,
                            Priority = priority--
                        });
                    }
                }
            }

            // Reached for non-character types, for single-character bounds, or for an empty stop
            // string, which leaves the loop with no parts.
            if (seriesParts.Count == 0)
            {
                seriesParts.Add(new SeriesPart
                {
                    Asc = metadata.Ascending,
                    Start = metadata.Start,
                    End = metadata.Stop,
                    Step = metadata.Step,
                    Type = metadata.Type,
                    Priority = 1
                });
            }

            var series = new Series
            {
                Uid = metadata.Uid.ToString(),
                Parts = new ObservableCollection<SeriesPart>(seriesParts),
                Copies = metadata.Copies.ToString(),
                Collate = metadata.Collate,
                Prefix = metadata.Prefix,
                Suffix = metadata.Suffix
            };
            return series;
        }
    }
}
