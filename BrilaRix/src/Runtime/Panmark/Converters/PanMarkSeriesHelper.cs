/*
 * Turns wire-marker series settings into document Series objects and evaluates them.
 * GetOrAddSeriesToDocument and GetOrAddSerieToDocument both work from a SeriesItem. They reuse a
 * matching series found by ContainsSeries, or build a single-part one with
 * BuildDocumentSeriesObject, style it through PanMarkConvertHelper and append it to
 * document.Series, and then return its Uid for a SeriesHolder to point at. CountTotalSeriesValues
 * and CalculateSeriesValue parse part bounds with ParseSeriesValue, using the SeriesType from
 * ConvertSeriesType, to count the values a series yields and to produce the value for a given
 * label index. Apart from the lazily created singleton, the class holds no state.
 */
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Model.General;
using BrilaRix.Runtime.Panmark.Model.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public class PanMarkSeriesHelper
    {

        #region [- Singleton Instantiation -]

        /// <summary>
        /// volatile stops the double-checked read below from seeing a reference that was published
        /// before construction finished.
        /// </summary>
        private static volatile PanMarkSeriesHelper _instance;
        private static readonly object SyncRoot = new Object();

        private PanMarkSeriesHelper() { }

        /// <summary>
        /// Gets the instance of the class.
        /// </summary>
        public static PanMarkSeriesHelper Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both passed the outer check from creating two instances.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new PanMarkSeriesHelper();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// Copies the series settings of a wire document into a SeriesItem, so the same matching
        /// and building code serves both entry points. Only the series style is filled here; no
        /// textbox is created.
        /// </summary>
        public string GetOrAddSeriesToDocument(int labelIdx, PanMarkWireDocument wire, Document document)
        {
            SeriesItem item = new SeriesItem()
            {
                Base = wire.Base,
                Case = wire.Case,
                Copies = wire.Copies,
                Direction = wire.Direction,
                Font = wire.Font,
                PostText = wire.PostText,
                PreText = wire.PreText,
                StartValue = wire.StartValue,
                StopValue = wire.StopValue,
                StepValue = wire.StepValue
            };

            //Container contains series
            Series series = ContainsSeries(item, document);
            if(series == null)
            {
                series = BuildDocumentSeriesObject(labelIdx, item, document);

                // Styling is applied only to a newly built series. A reused series keeps the
                // colors and font of the wire data that first created it, because ContainsSeries
                // does not compare them.
                PanMarkConvertHelper.FillStyleWithBackColor(wire.BackgroudColor, series.Style);
                PanMarkConvertHelper.FillStyleWithForeGroudColor(wire.ForgroundColor, series.Style);
                PanMarkConvertHelper.FillStyleWithFontProperties(series.Style, wire.Font);

                document.Series.Add(series);
            }

            return series.Uid;
        }

        /// <summary>
        /// Builds one part with Priority 1 whose Start and End are case-normalised the same way
        /// ContainsSeries normalises them, so a later identical item matches it. Example: Case
        /// upper, StartValue "a", StopValue "z" gives Start "A" and End "Z".
        /// </summary>
        protected Series BuildDocumentSeriesObject(int labelIdx, SeriesItem item, Document document)
        {
            List<SeriesPart> parts = new List<SeriesPart>();

            SeriesPart seriesPart = new SeriesPart();
            
            DirectionFlags ascending = DirectionFlags.DIRECTION_ASCENDING;
            // Any Direction other than the ascending flag yields a descending part.
            seriesPart.Asc = ascending.Equals(item.Direction);
            
            CaseFlags upperCase = CaseFlags.CASE_UPPER;
            string value = item.StartValue;
            if (!upperCase.Equals(item.Case))
            {
                value = item.StartValue.ToLower();
            }
            else
            {
                value = item.StartValue.ToUpper();
            }
            seriesPart.Start = value;
            upperCase = CaseFlags.CASE_UPPER;
            value = item.StopValue;
            if (!upperCase.Equals(item.Case))
            {
                value = item.StopValue.ToLower();
            }
            else
            {
                value = item.StopValue.ToUpper();
            }
            seriesPart.End = value;
            // StepValue goes through the same Convert.ToInt32 conversion that ContainsSeries and
            // CalculateSeriesValue use, so the stored step and the compared step agree.
            seriesPart.Step = Convert.ToInt32(item.StepValue);
            seriesPart.Type = ConvertSeriesType(item.Base);
            seriesPart.Priority = 1;
            parts.Add(seriesPart);
            // The Uid is the series count plus one, taken before the add, e.g. "3" when two series
            // exist, so Uids follow append order. Copies is stored as text: ContainsSeries
            // compares it through item.Copies.ToString(), and CountTotalSeriesValues parses it
            // back.
            return new Series
            {
                Uid = (document.Series.Count() + 1).ToString(),
                Parts = new System.Collections.ObjectModel.ObservableCollection<SeriesPart>(parts),
                Copies = item.Copies.ToString(),
                Prefix = item.PreText,
                Suffix = item.PostText,
                LabelIdx = labelIdx,
                Collate = false,
                LabelCount = 0,
                Style = new BrilaRix.Model.Style()
            };
        }

        /// <summary>
        /// Extracts, Converts and Adds SeriesItem to Document's Series
        /// </summary>
        public string GetOrAddSerieToDocument(int labelIdx, SeriesItem item, Document document)
        {
            // Uses the same lookup as GetOrAddSeriesToDocument, but a newly built series also gets
            // a SeriesObject: a textbox holding one paragraph, which holds one SeriesHolder that
            // points back at the series Uid.
            Series series = ContainsSeries(item, document);
            if (series == null)
            {
                series = BuildDocumentSeriesObject(labelIdx, item, document);

                series.SeriesObject = new TextboxItem
                {
                    Inline = false,
                    Style = new BrilaRix.Model.Style(),
                    Uid = Guid.NewGuid().ToString(),
                    Content = new List<Paragraph> {
                        new Paragraph {
                            Style = new BrilaRix.Model.Style(),
                            Uid = Guid.NewGuid().ToString(),
                            Content = new List<ContentItem> {
                                new SeriesHolder {
                                    Style = new BrilaRix.Model.Style(),
                                }
                            },
                        }
                    }
                };

                // The holder is reached again through the textbox because the initializer above
                // keeps no reference to it. ElementAt(0) relies on the single paragraph and the
                // single content item just created.
                TextboxItem textbox = series.SeriesObject as TextboxItem;
                Paragraph paragraph = textbox.Content.ElementAt(0);
                SeriesHolder serieHolder = paragraph.Content.ElementAt(0) as SeriesHolder;
                serieHolder.SeriesUid = series.Uid;

                // Position, rotation and vertical placement go to the textbox, text alignment to
                // the paragraph, and colors and font to the holder. The dimension adjustment is
                // called after FillAngleFromFontOrientation has set the angle.
                PanMarkConvertHelper.FillPositionAndDimensions(item, textbox);
                PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, textbox.Style);
                PanMarkConvertHelper.FillAngleFromFontOrientation(item, textbox);
                PanMarkConvertHelper.ProcessContentItemDimensionsAccordingToAngle(textbox);
                PanMarkConvertHelper.FillStyleWithVerticalPosition(textbox, item.Justify);
                PanMarkConvertHelper.FillStyleWithTextAlign(paragraph, item.Justify);
                PanMarkConvertHelper.FillStyleWithForeGroudColor(item.ForgroundColor, serieHolder.Style);
                PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, serieHolder.Style);

                PanMarkConvertHelper.FillStyleWithFontProperties(serieHolder.Style, item.Font);
                
                // The series Style receives the same colors and font as the holder.
                PanMarkConvertHelper.FillStyleWithForeGroudColor(item.ForgroundColor, series.Style);
                PanMarkConvertHelper.FillStyleWithBackColor(item.BackgroudColor, series.Style);
                PanMarkConvertHelper.FillStyleWithFontProperties(series.Style, item.Font);

                document.Series.Add(series);
            }

            return series.Uid;
        }

        /// <summary>
        /// Converts orignal BaseFlags type element into specific SeriesType type.
        /// </summary>
        protected SeriesType ConvertSeriesType(BaseFlags baseFlag)
        {
            // Binary and alphanumeric bases, and any unlisted value, become CHAR, so their bounds
            // are treated as single characters.
            switch (baseFlag)
            {
                case BaseFlags.BASE_OCTAL:
                    return SeriesType.OCTAL;
                case BaseFlags.BASE_HEXADECIMAL:
                    return SeriesType.HEX;
                case BaseFlags.BASE_DECIMAL:
                    return SeriesType.DECIMAL;
                case BaseFlags.BASE_BINARY:
                case BaseFlags.BASE_ALPHANUMERIC:
                default:
                    return SeriesType.CHAR;
            }
        }

        /// <summary>
        /// Returns the first series that matches the item on Copies, Prefix and Suffix and, in its
        /// first part, on direction, case-normalised Start and End, step and type. Returns null
        /// when none matches or when the list is null or empty. Colors, font and LabelIdx are not
        /// compared.
        /// </summary>
        protected Series ContainsSeries(SeriesItem item, Document document)
        {
            bool isTheSameSeries = true;
            if (document.Series != null && document.Series.Count() > 0)
            {
                foreach (Series serie in document.Series)
                {
                    // The non-short-circuit & evaluates every comparison. Each existing series
                    // must therefore have at least one part, or ElementAt(0) throws, and PreText
                    // and PostText must be non-null.
                    isTheSameSeries = item.Copies.ToString().Equals(serie.Copies)
                        & item.PreText.Equals(serie.Prefix)
                        & item.PostText.Equals(serie.Suffix)
                        & (DirectionFlags.DIRECTION_ASCENDING.Equals(item.Direction).Equals(serie.Parts.ElementAt(0).Asc))
                        & ((CaseFlags.CASE_UPPER.Equals(item.Case) ? item.StartValue.ToUpper() : item.StartValue.ToLower()).Equals(serie.Parts.ElementAt(0).Start)
                        & (CaseFlags.CASE_UPPER.Equals(item.Case) ? item.StopValue.ToUpper() : item.StopValue.ToLower()).Equals(serie.Parts.ElementAt(0).End))
                        & (Convert.ToInt32(item.StepValue).Equals(serie.Parts.ElementAt(0).Step))
                        & (ConvertSeriesType(item.Base).Equals(serie.Parts.ElementAt(0).Type));

                    if (isTheSameSeries)
                    {
                        return serie;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Applies the same normalisation as BuildDocumentSeriesObject, but to one part of a
        /// multi-part series. The caller supplies the priority that orders the parts, plus the
        /// part-level prefix and suffix.
        /// </summary>
        public SeriesPart BuildSeriesPartForSeriesInfo(int priority, SeriesInfo item, string prefix, string suffix)
        {
            SeriesPart part = new SeriesPart();
            DirectionFlags ascending = DirectionFlags.DIRECTION_ASCENDING;
            part.Asc = ascending.Equals(item.Direction);
            part.Prefix = prefix;
            part.Suffix = suffix;
            CaseFlags upperCase = CaseFlags.CASE_UPPER;
            string value = item.StartValue;
            if (!upperCase.Equals(item.Case))
            {
                value = item.StartValue.ToLower();
            }
            else
            {
                value = item.StartValue.ToUpper();
            }
            part.Start = value;
            part.Step = Convert.ToInt32(item.StepValue);
            upperCase = CaseFlags.CASE_UPPER;
            value = item.StopValue;
            if (!upperCase.Equals(item.Case))
            {
                value = item.StopValue.ToLower();
            }
            else
            {
                value = item.StopValue.ToUpper();
            }
            part.End = value;
            part.Type = ConvertSeriesType(item.Base);
            part.Priority = priority;
            return part;
        }

        /// <summary>
        /// Returns the Uid of the first series in document.Series that EqualsSeries finds equal to
        /// the given one, or null. document.Series must not be null.
        /// </summary>
        public string GetSameSeriesFromDocument(Series series, Document document)
        {
            foreach (Series ser in document.Series)
            {
                if (EqualsSeries(series, ser))
                {
                    return ser.Uid;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Compares content only, not Uid, LabelIdx or Style. Each side's parts are sorted by
        /// Priority and then paired by rank, so two series that list the same parts in a different
        /// order are equal.
        /// </summary>
        protected bool EqualsSeries(Series firstSerie, Series secondSerie)
        {
            bool equals = true;

            equals &= firstSerie.Copies.Equals(secondSerie.Copies);
            equals &= firstSerie.Prefix.Equals(secondSerie.Prefix);
            equals &= firstSerie.Suffix.Equals(secondSerie.Suffix);
            equals &= firstSerie.Collate.Equals(secondSerie.Collate);
            equals &= (firstSerie.Parts.Count().Equals(secondSerie.Parts.Count()));

            for(int serieIterator = 0; serieIterator<firstSerie.Parts.Count(); serieIterator++)
            {
                SeriesPart partFromFirstSerie = firstSerie.Parts.OrderBy(x => x.Priority).ElementAt(serieIterator);
                // When the second series has fewer parts, ElementAtOrDefault yields null, and the
                // pair counts as unequal instead of throwing.
                SeriesPart partFromSecondSerie = secondSerie.Parts.OrderBy(x => x.Priority).ElementAtOrDefault(serieIterator);

                equals &= (partFromSecondSerie != null);
                if (partFromSecondSerie != null)
                {
                    equals &= partFromFirstSerie.Asc.Equals(partFromSecondSerie.Asc);
                    equals &= partFromFirstSerie.Prefix.Equals(partFromSecondSerie.Prefix);
                    equals &= partFromFirstSerie.Suffix.Equals(partFromSecondSerie.Suffix);
                    equals &= partFromFirstSerie.Start.Equals(partFromSecondSerie.Start);
                    equals &= partFromFirstSerie.Step.Equals(partFromSecondSerie.Step);
                    equals &= partFromFirstSerie.End.Equals(partFromSecondSerie.End);
                    equals &= partFromFirstSerie.Type.Equals(partFromSecondSerie.Type);
                    equals &= partFromFirstSerie.Priority.Equals(partFromSecondSerie.Priority);
                }
            }

            return equals;
        }

        /// <summary>
        /// Returns the value for zero-based position valueIdx within the series. Each value repeats
        /// Copies times, then moves by step, and wraps back to the start once it would pass the far
        /// bound. Example: Start 1, Stop 3, Step 1, Copies 2 gives positions 0-1 "1", 2-3 "2", 4-5
        /// "3" and 6 "1".
        /// </summary>
        public string CalculateSeriesValue(SeriesInfo series, int valueIdx)
        {
            SeriesType type = ConvertSeriesType(series.Base);
            int startValue = ParseSeriesValue(series.StartValue, type);
            int stopValue = ParseSeriesValue(series.StopValue, type);
            int step = Convert.ToInt32(series.StepValue);
            // The direction orders the bounds, as SeriesPartWrapper does for the converted parts.
            if (DirectionFlags.DIRECTION_ASCENDING.Equals(series.Direction) ? startValue > stopValue : startValue < stopValue)
            {
                int bound = startValue;
                startValue = stopValue;
                stopValue = bound;
            }

            int currentValue = startValue;
            int idx = 0;

            // Copies must be positive: each pass advances idx by exactly Copies, and the loop
            // stops only once idx + Copies exceeds valueIdx.
            while (idx + series.Copies <= valueIdx)
            {
                for (int copyIterator = 1; copyIterator <= series.Copies; copyIterator++)
                {
                    idx++;
                }

                // After the swap, start > stop means a descending series. Example: Start 5, Stop
                // 1, Step 2 yields 5, 3, 1, then 5 again because 1 - 2 < 1.
                if (startValue > stopValue)
                {
                    //count down, then move to start again
                    currentValue = currentValue - step < stopValue ? startValue : currentValue - step;
                }
                else if (currentValue + step > stopValue)
                {
                    //move to start again
                    currentValue = startValue;
                }
                else
                {
                    currentValue += step;
                }
            }
            return ConvertSeriesValueAccordingToBase(currentValue, type);
        }

        /// <summary>
        /// CHAR returns the character whose code is the value. HEX and OCTAL use lowercase digits
        /// with no prefix, e.g. 255 gives "ff" and "377".
        /// </summary>
        private string ConvertSeriesValueAccordingToBase(int value, SeriesType type)
        {
            switch (type)
            {
                case SeriesType.CHAR:
                    return new String((char)value, 1);
                case SeriesType.HEX:
                    return Convert.ToString(value, 16);
                case SeriesType.OCTAL:
                    return Convert.ToString(value, 8);
                case SeriesType.DECIMAL:
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// For each part, counts the step-sized values between its bounds as ceil((|End - Start| +
        /// 1) / Step), multiplies the counts of all parts, then multiplies by Copies. Example:
        /// Start "1", End "10", Step 3 gives ceil(10 / 3) = 4 values (1, 4, 7, 10); with Copies "2"
        /// the total is 8.
        /// </summary>
        public int CountTotalSeriesValues(Series series)
        {
            int totalResults = 1;

            foreach (SeriesPart part in series.Parts.OrderBy(x => x.Priority))
            {
                int start = ParseSeriesValue(part.Start, part.Type);
                // A Step of 0 makes the decimal division throw DivideByZeroException.
                int seriesCount = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(Math.Abs(ParseSeriesValue(part.End, part.Type) - start) + 1) / Convert.ToDecimal(part.Step)));
                totalResults *= seriesCount;
            }

            return totalResults * Convert.ToInt32(series.Copies);
        }

        /// <summary>
        /// CHAR yields only the code of the first character, e.g. "AB" gives 65, and an empty
        /// string throws. DECIMAL parses with the current culture.
        /// </summary>
        private int ParseSeriesValue(string value, SeriesType type)
        {
            switch (type)
            {
                case SeriesType.CHAR:
                    return value.ElementAt(0);
                case SeriesType.HEX:
                    return Convert.ToInt32(value, 16);
                case SeriesType.OCTAL:
                    return Convert.ToInt32(value, 8);
                case SeriesType.DECIMAL:
                default:
                    return Convert.ToInt32(value);
            }
        }
    }
}
