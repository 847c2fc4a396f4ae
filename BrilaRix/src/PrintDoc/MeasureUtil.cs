/*
 * Every conversion switches on Unit and handles only Inches and Millimeters. Pixel conversions
 * take a dpi, and the Wpf variants fix it at 96. The string overload of ConvertMeasure turns pt
 * and px into inches and cm into millimetres, then hands off to the Unit overload. That overload
 * picks a helper by target unit, and the helper switches on the source unit. The class keeps no
 * state beyond one shared instance from GetInstance, which LabelRenderer uses to get unit short
 * names.
 */
using System;
using BrilaRix.Model;
using System.Windows;

namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// Converts between inches, millimetres and device pixels. Any other Unit throws
    /// InvalidOperationException.
    /// </summary>
    public class MeasureUtil
    {
        /// <summary>
        /// Created once when the type is first initialised and handed out by GetInstance; the class
        /// has no other fields, so callers can share it.
        /// </summary>
        private static readonly MeasureUtil Instance = new MeasureUtil();

        public static MeasureUtil GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// The unit comes from the format, not from the measure. Math.Round defaults to rounding
        /// halves to even, so 2.5 px becomes 2.
        /// </summary>
        public int GetMeasureInPixels(double measure, Model.Format format, int dpi)
        {
            switch (format.Unit)
            {
                case Unit.Inches:
                    {
                        // Results are rounded to whole pixels: 1.5 in at 300 dpi gives 450, and 10
                        // mm at 96 dpi gives 38.
                        return (int) Math.Round(measure*(double)dpi);
                    }

                case Unit.Millimeters:
                    {
                        return (int) Math.Round(measure*(double)dpi/25.4);
                    }

                default:
                    {
                        throw new InvalidOperationException("Unknown measure unit");
                    }
            }
        }

        public int GetMeasureInWpfPt(double measure, Model.Format format)
        {
            // WPF uses 96 units per inch, so 1 in gives 96.
            return GetMeasureInPixels(measure, format, 96);
        }

        /// <summary>
        /// This is the inverse of GetMeasureInPixels but is not rounded: 450 px at 300 dpi gives
        /// 1.5 in.
        /// </summary>
        public double GetMeasure(double pixels, Unit unit, int dpi)
        {
            switch (unit)
            {
                case Unit.Inches:
                {
                    return pixels/(double)dpi;
                }

                case Unit.Millimeters:
                {
                    // 96 px at 96 dpi gives 25.4 mm.
                    return 25.4*pixels/(double)dpi;
                }

                default:
                    {
                        throw new InvalidOperationException("Unknown measure unit");
                    }
            }
        }

        /// <summary>
        /// Points (1/72 in) and px (1/96 in) are turned into inches first, and cm into mm; 72 pt
        /// becomes 1 in. An unknown unit string returns the value unchanged.
        /// </summary>
        public double ConvertMeasure(double val, Unit targetUnit, string srcUnitStr)
        {
            Unit srcUnit;
            // Matching is case-sensitive, and a null string matches no case, so "MM" or null falls
            // to the default and returns the value unchanged.
            switch (srcUnitStr)
            {
                case "in":
                    srcUnit = Unit.Inches;
                    break;

                case "mm":
                    srcUnit = Unit.Millimeters;
                    break;
                case "pt":
                    val = val / 72;
                    srcUnit = Unit.Inches;
                    break;
                case "px":
                    val = val / 96;
                    srcUnit = Unit.Inches;
                    break;
                case "cm":
                    val = val * 10;
                    srcUnit = Unit.Millimeters;
                    break;
                default:
                    return val;
            }
            // Known strings still go through the Unit overload, so a target other than inches or
            // millimetres throws. For example, 36 pt becomes 0.5 in here and then 12.7 mm.
            return ConvertMeasure(val, targetUnit, srcUnit);
        }

        /// <summary>
        /// Only the target is checked here; the chosen helper then rejects an unsupported source
        /// unit.
        /// </summary>
        public double ConvertMeasure(double val, Unit targetUnit, Unit srcUnit)
        {
            switch (targetUnit)
            {
                case Unit.Inches:
                    {
                        return GetMeasureInInches(val, srcUnit);
                    }

                case Unit.Millimeters:
                    {
                        return GetMeasureInMillimeters(val, srcUnit);
                    }

                default:
                    {
                        throw new InvalidOperationException("Unknown measure unit");
                    }
            }
        }

        /// <summary>
        /// 2 in gives 50.8 mm.
        /// </summary>
        protected double GetMeasureInMillimeters(double val, Unit srcUnit)
        {
            switch (srcUnit)
            {
                case Unit.Inches:
                    {
                        return val * 25.4;
                    }

                case Unit.Millimeters:
                    {
                        return val;
                    }

                default:
                    {
                        throw new InvalidOperationException("Unknown measure unit");
                    }
            }
        }

        /// <summary>
        /// With no unit given, 192 px is read as 2 in.
        /// </summary>
        public double WpfGetMeasure(double pixels, Unit unit = Unit.Inches)
        {
            return GetMeasure(pixels, unit, 96);
        }

        /// <summary>
        /// 25.4 mm gives 1 in; an inch value is returned as it is.
        /// </summary>
        public double GetMeasureInInches(double measure, Unit unit)
        {
            switch (unit)
            {
                case Unit.Inches:
                    {
                        return measure;
                    }

                case Unit.Millimeters:
                    {
                        return measure/25.4;
                    }

                default:
                    {
                        throw new InvalidOperationException("Unknown measure unit");
                    }
            }
        }

        /// <summary>
        /// Uses the format's own unit as the source.
        /// </summary>
        public double GetMeasureInInches(double measure, Model.Format format)
        {
            return GetMeasureInInches(measure, format.Unit);
        }

        /// <summary>
        /// These names match the "in" and "mm" strings that ConvertMeasure accepts, so a value
        /// written with GetShortName, as in LabelRenderer.GetMeasure, converts back.
        /// </summary>
        public string GetShortName(Unit unit)
        {
            switch (unit)
            {
                case Unit.Inches:
                    {
                        return "in";
                    }

                case Unit.Millimeters:
                    {
                        return "mm";
                    }

                default:
                    {
                        throw new InvalidOperationException("Unknown measure unit");
                    }
            }
        }
    }
}
