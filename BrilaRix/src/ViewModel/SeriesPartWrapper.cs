/*
 * Turns a series part's text bounds into integers according to its number type. It counts how many
 * values the part yields for its step, then orders the bounds to match the part's direction.
 */
using System;
using BrilaRix.Model.DocumentNs;
using System.Globalization;

namespace BrilaRix.ViewModel {
    public class SeriesPartWrapper {

        public SeriesPartWrapper(SeriesPart part) {
            Part = part;
            switch(part.Type) {
                case SeriesType.CHAR: {
                        // CHAR bounds must be single characters and become their code values, so A
                        // to E gives 65 to 69. A type without a case here leaves both bounds at 0.
                        Start = Convert.ToChar(part.Start);
                        End = Convert.ToChar(part.End);
                        break;
                    }
                case SeriesType.DECIMAL: {
                        Start = int.Parse(part.Start);
                        End = int.Parse(part.End);
                        break;
                    }
                case SeriesType.HEX: {
                        Start = int.Parse(part.Start, NumberStyles.HexNumber);
                        End = int.Parse(part.End, NumberStyles.HexNumber);
                        break;
                    }
                case SeriesType.OCTAL: {
                        Start = Convert.ToInt32(part.Start, 8);
                        End = Convert.ToInt32(part.End, 8);
                        break;
                    }
            }

            var step = part.Step > 0 ? part.Step : 1;
            var ascendingOrder = part.Asc;
            // Count uses the absolute distance and is taken before the swap, so direction does not
            // affect it. For example, 1 to 9 with step 2 gives ceiling(9 / 2) = 5 values: 1, 3, 5,
            // 7, 9.
            Count = (int)Math.Ceiling((decimal)(Math.Abs(End - Start)+1) / step);

            bool invertNeeded = false;
            if (ascendingOrder) {
                if(Start > End) {
                    invertNeeded = true;
                }
            } else {
                if (Start < End) {
                    invertNeeded = true;
                }
            }

            // After this, Start <= End for ascending parts and Start >= End for descending ones.
            if (invertNeeded) {
                int tmp = Start;
                Start = End;
                End = tmp;
            }
        }


        public int Start { get; set; }
        public int End { get; set; }
        public SeriesPart Part { get; set; }
        public int Count { get; set; }
        public int PriorityDivider { get; set; }
    }
}
