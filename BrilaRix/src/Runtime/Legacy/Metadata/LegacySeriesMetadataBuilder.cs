/*
 * Maps series records read through the migration model into series metadata, one object per
 * record, through a single shared instance. The list overload turns null or empty input into an
 * empty list and otherwise sends each record through the single-record overload in order. That
 * overload copies the fields, turns integer flags into booleans and picks the series type from the
 * Base code.
 */
namespace BrilaRix.Runtime.Legacy.Metadata
{
    using DbBootstrap.Migration.Model;
    using BrilaRix.Model.DocumentNs;
    using BrilaRix.Runtime.Legacy.Metadata.Model;
    using System.Collections.Generic;
    using System.Linq;
    using Series = DbBootstrap.Migration.Model.Series;

    /// <summary>
    /// Maps series records from the older program to series metadata. It is a lazily created
    /// singleton.
    /// </summary>
    public class LegacySeriesMetadataBuilder
    {
        private static readonly object SyncRoot = new object();
        private static volatile LegacySeriesMetadataBuilder _instance;

        private LegacySeriesMetadataBuilder()
        {
        }

        public static LegacySeriesMetadataBuilder Instance
        {
            get
            {
                // The volatile field lets this lock-free check see an instance published by
                // another thread.
                if (_instance != null) return _instance;
                lock (SyncRoot)
                {
                    // Checked again inside the lock because another thread may have created the
                    // instance after the first check.
                    if (_instance == null)
                        _instance = new LegacySeriesMetadataBuilder();
                }

                return _instance;
            }
        }

        public List<SeriesMetadata> BuildSeriesMetadata(List<Series> series)
        {
            var result = new List<SeriesMetadata>();
            // Null or empty input returns an empty list rather than null.
            if (series != null && series.Any())
            {
                result.AddRange(series.Select(BuildSeriesMetadata));
            }
            return result;
        }

        public SeriesMetadata BuildSeriesMetadata(Series series)
        {
            // Ascending and IsBarcode are true only when the stored value equals 1. Collate is the
            // reverse and is true only when Grouped is 0, so Grouped 1 gives Collate false.
            var model = new SeriesMetadata
            {
                Uid = series.Id,
                Copies = series.Copies,
                Ascending = (1).Equals(series.Asc),
                Prefix = series.Prefix,
                Suffix = series.Suffix,
                Start = series.Start,
                Stop = series.Stop,
                Step = series.Step,
                RangeId = series.RangeId,
                Collate = (0).Equals(series.Grouped),
                IsBarcode = (1).Equals(series.IsBarcode)
            };

            // Base codes outside 0 to 3 leave Type at its default value.
            switch (series.Base)
            {
                case 0:
                    model.Type = SeriesType.CHAR;
                    break;
                case 1:
                    model.Type = SeriesType.DECIMAL;
                    break;
                case 2:
                    model.Type = SeriesType.HEX;
                    break;
                // Code 3 gives DECIMAL, the same type as code 1.
                case 3:
                    model.Type = SeriesType.DECIMAL;
                    break;
            }
            return model;
        }
    }
}
