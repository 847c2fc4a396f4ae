/*
 * Builds a new-model Format from a legacy page and label definition in one object initializer.
 * ConvertPanMarkFormat copies fields directly, passes every length through
 * PanMarkConvertHelper.ConvertDimensionToInches with the legacy unit, and calls FindPrinterType
 * and ConvertLegacyCutType, either of which can throw and abort the whole conversion. Printer
 * types are looked up through the session created in the private constructor, which every call
 * made through Instance shares. The first access to Instance creates the converter and opens that
 * session.
 */
using System;
using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using NHibernate;
using NHibernate.Linq;

namespace BrilaRix.Runtime.Panmark.Converters {
    /// <summary>
    /// Converts a legacy page and label format into Format, looking up printer types through one
    /// NHibernate session opened for the singleton's lifetime.
    /// </summary>
    public class PanMarkFormatConverter {
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Volatile, so a thread passing the unlocked check sees a fully constructed converter
        /// rather than a partly initialised one.
        /// </summary>
        private static volatile PanMarkFormatConverter _instance;

        /// <summary>
        /// Set only in the constructor; every FindPrinterType query runs through this one session.
        /// </summary>
        private ISession Session;

        private PanMarkFormatConverter() {
            // If OpenSession throws, the exception leaves the constructor before _instance is
            // assigned, so the next Instance access tries again.
            this.Session = DbSessionProvider
                             .Instance
                             .OpenSession();
        }

        public static PanMarkFormatConverter Instance {
            get {
                // The outer check skips the lock once the converter exists; the inner check stops
                // a thread that waited on the lock from creating a second converter and session.
                if(_instance == null) {
                    lock(SyncRoot) {
                        if(_instance == null) {
                            _instance = new PanMarkFormatConverter();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// All dimensions are stored in inches. The legacy unit only selects the UI unit.
        /// </summary>
        public Format ConvertPanMarkFormat(Model.General.PanMarkFormat legacy) {
            // FindPrinterType and ConvertLegacyCutType run inside this initializer, so a failure
            // in either means no Format is returned. The font name has the "(T)" marker removed
            // and is trimmed, e.g. "Arial (T)" becomes "Arial". Bold and italics are
            // case-insensitive substring tests, so "Bold Italic" sets both. Label and paper
            // colours are always white, whatever the legacy values. Protect is true only for
            // PR_YES. For example, LblWid 25.4 with millimetre units gives a label width of about
            // 1 in.
            Format newFormat = new Format {
                Name = legacy.Name,
                CreatedBy = legacy.Author,
                Version = Convert.ToInt32(legacy.Version),
                CutType = ConvertLegacyCutType(legacy.CutType),
                PrinterType = FindPrinterType(legacy),
                Unit = Unit.Inches,
                UIUnit = ConvertLegacyUnit(legacy.Units),
                Decoration = new Decoration {
                    Font = new Font {
                            Name = legacy.FontName.Replace("(T)", string.Empty).Trim(),
                            Size = Convert.ToInt32(legacy.PointSize),
                            Bold = legacy.FontStyle.ToLower().Contains("bold"),
                            Italics = legacy.FontStyle.ToLower().Contains("italic")
                        },
                    LabelColor = 0xFFFFFF,
                    PaperColor = 0xFFFFFF
                },
                Description = legacy.Description,
                Dimensions = new Dimensions {
                        Corner = new Size {
                            Width = PanMarkConvertHelper.ConvertDimensionToInches(legacy.RadWid, legacy.Units),
                            Height = PanMarkConvertHelper.ConvertDimensionToInches(legacy.RadHgh, legacy.Units)
                        },
                        HeightToContentFit = false,
                        Label = new Size {
                            Width = PanMarkConvertHelper.ConvertDimensionToInches(legacy.LblWid, legacy.Units),
                            Height = PanMarkConvertHelper.ConvertDimensionToInches(legacy.LblHgh, legacy.Units)
                        },
                        Repeat = new Size {
                            Height = PanMarkConvertHelper.ConvertDimensionToInches(legacy.RepHgh, legacy.Units),
                            Width = PanMarkConvertHelper.ConvertDimensionToInches(legacy.RepWid, legacy.Units),
                        },
                        LabelMargins = new Margins()
                    },
                Page = new Page {
                        Layout = new Layout {
                            Columns = legacy.Columns,
                            Rows = legacy.Rows
                        },
                        Margins = new Margins {
                            Bottom = PanMarkConvertHelper.ConvertDimensionToInches(legacy.Bottom, legacy.Units),
                            Left = PanMarkConvertHelper.ConvertDimensionToInches(legacy.Left, legacy.Units),
                            Right = PanMarkConvertHelper.ConvertDimensionToInches(legacy.Right, legacy.Units),
                            Top = PanMarkConvertHelper.ConvertDimensionToInches(legacy.Top, legacy.Units),
                        },
                        Size = new Size {
                            Width = PanMarkConvertHelper.ConvertDimensionToInches(legacy.PagWid, legacy.Units),
                            Height = PanMarkConvertHelper.ConvertDimensionToInches(legacy.PagHgh, legacy.Units)
                        }
                    },
                Protect = Model.General.ProtectType.PR_YES.Equals(legacy.Protect),
                Password = legacy.Password,
            };
            // The returned Format holds fresh objects, apart from the PrinterType, which is the
            // entity loaded through the shared session.
            return newFormat;
        }

        /// <summary>
        /// Only these five print types map to a name; anything else throws. The name must match a
        /// PrinterType row exactly, or conversion throws.
        /// </summary>
        protected PrinterType FindPrinterType(Model.General.PanMarkFormat legacy) {
            string printerTypeName = string.Empty;
            switch(legacy.PrintType) {
                case Model.General.PrintType.PT_DOTMATRIX:
                    printerTypeName = "Dot Matrix";
                    break;
                case Model.General.PrintType.PT_LASER:
                    printerTypeName = "Laser/Inkjet";
                    break;
                case Model.General.PrintType.PT_PTR1:
                    printerTypeName = "PTR1";
                    break;
                case Model.General.PrintType.PT_PTR2:
                    printerTypeName = "PTR2/PTR2E";
                    break;
                case Model.General.PrintType.PT_THERMAL:
                    printerTypeName = "Thermal";
                    break;
            }

            if(string.IsNullOrWhiteSpace(printerTypeName)) {
                throw new PanMarkFileProcessingException("Printer Type: " + legacy.PrintType.ToString() + " cannot be converted to new Printer Type");
            }

            // NHibernate translates this LINQ into a database query. FirstOrDefault takes the
            // first row when several share the name and returns null when none do, which the check
            // below turns into an exception.
            PrinterType type = Session.Query<PrinterType>()
                                      .Where(type1 => type1.Name.Equals(printerTypeName))
                                      .FirstOrDefault();
            if(type == null) {
                throw new PanMarkFileProcessingException("Printer Type: " + printerTypeName + " was not found");
            }

            return type;
        }

        /// <summary>
        /// The default case throws a plain Exception rather than PanMarkFileProcessingException, so
        /// callers that catch only the latter will not catch an unknown cut type.
        /// </summary>
        public CutType ConvertLegacyCutType(Model.General.CutType legacy) {
            switch(legacy) {
                case Model.General.CutType.CT_BUTT: return CutType.Butt;
                case Model.General.CutType.CT_DIE: return CutType.Die;
                // Only butt and die cuts are accepted; any other value aborts the conversion.
                default: throw new Exception("Unknown cut type");
            }
        }

        /// <summary>
        /// Centimetres and millimetres both become Metric, and unknown units fall back to inches,
        /// matching ConvertDimensionToInches.
        /// </summary>
        public Unit ConvertLegacyUnit(Model.General.Units legacy) {
            // Legacy centimetres and millimetres both return Unit.Millimeters, while inches and
            // any other value return Unit.Inches. This choice affects only UIUnit, because lengths
            // are always converted to inches. For example, a 2.5 cm label width is stored as about
            // 0.984 in and shown in millimetres.
            switch(legacy) {
                case Model.General.Units.INCHES: return Unit.Inches;
                case Model.General.Units.CENTIMETERS:
                case Model.General.Units.MILLIMETERS: return Unit.Millimeters;
                default: return Unit.Inches;
            }
        }
    }
}
