/*
 * Builds a new-model Format from a legacy format record, using one shared instance that opens an
 * NHibernate session in its constructor. ConvertLegacyFormat fills an empty Format in four passes:
 * base properties, page, label dimensions and decoration. FillBaseProperties has to run first,
 * because IsDynamic reads the Name that it sets. Printer types are looked up by name through the
 * session, with a dot matrix type as the fallback. Cut type and unit are recognised by matching
 * the trimmed legacy text against fixed lists of localized words.
 */
using System.Linq;
using DbBootstrap.Migration.Model;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Legacy.Utils;
using NHibernate;
using NHibernate.Linq;
using Font = BrilaRix.Model.Font;
using Format = BrilaRix.Model.Format;
using Page = BrilaRix.Model.Page;

namespace BrilaRix.Runtime.Legacy.Converters
{
    public class LegacyFormatConverter
    {
        /// <summary>
        /// Opened once in the constructor and reused by every FindPrinterType call made through the
        /// singleton.
        /// </summary>
        private ISession Session;
        private static readonly object SyncRoot = new object();

        private static volatile LegacyFormatConverter _instance;
        /// <summary>
        /// Localized spellings of the butt cut type; the match is exact and case-sensitive after
        /// trimming, and any other text becomes Die.
        /// </summary>
        private string[] cutTypeButtDictionary = new[]
            { "Butt", "Coins vifs", "Eckstoß", "Intestatura", "矩形", "모서리 이음매", "Canto reto", "平切", "Junta" };

        /// <summary>
        /// Localized spellings of inches, matched the same way; any other text, including an empty
        /// one, becomes Millimeters.
        /// </summary>
        private string[] unitInchesDictionary = new[]
                { "Inches", "Pouces", "Zoll", "Pollici", "インチ", "인치", "Polegadas", "英寸", "Pulgadas" };

        private LegacyFormatConverter()
        {
            Session = DbSessionProvider.Instance.OpenSession();
        }

        /// <summary>
        /// The finalizer frees the session, so it stays open until the singleton is collected.
        /// </summary>
        ~LegacyFormatConverter()
        {
            Session?.Dispose();
        }

        public static LegacyFormatConverter Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new LegacyFormatConverter();
                        }
                    }
                }

                return _instance;
            }
        }



        public Format ConvertLegacyFormat(DbBootstrap.Migration.Model.Format legacy)
        {
            var format = new Format();
            FillBaseProperties(format, legacy);
            FillPageProperties(format, legacy);
            FillDimensions(format, legacy);
            FillDecoration(format, legacy);
            return format;
        }

        protected void FillBaseProperties(Format format, DbBootstrap.Migration.Model.Format legacy)
        {
            format.Name = legacy.Name;
            format.CreatedBy = legacy.Author;
            format.Description = legacy.Description;
            // Every converted format is flagged as a system format.
            format.System = true;
            format.PrinterType = FindPrinterType(legacy);
            format.CutType = ConvertCutType(legacy);
            format.Unit = ConvertUnitType(legacy);
            format.Gap = legacy.Gap;
            format.DynamicHeight = IsDynamic(format);
            format.Password = legacy.Password;
            // Protection follows from the password alone: an empty or null password leaves the
            // format unprotected.
            format.Protect = !string.IsNullOrEmpty(legacy.Password);
        }


        protected bool IsDynamic(Format format)
        {
            // Case-sensitive test: "T50X000" is dynamic, but "t50X000" and "T50x000" are not; a
            // null Name throws NullReferenceException.
            return format.Name.StartsWith("T") && format.Name.Contains("X000");
        }

        protected void FillPageProperties(Format format, DbBootstrap.Migration.Model.Format legacy)
        {
            format.Page = new Page()
            {
                Layout =
                    new Layout()
                    {
                        Columns = legacy.Columns,
                        Rows = legacy.Rows
                    },
                Margins = new Margins()
                {
                    Bottom = legacy.Page.BottomMargin,
                    Left = legacy.Page.LeftMargin,
                    Right = legacy.Page.RightMargin,
                    Top = legacy.Page.TopMargin
                },
                Size = new Size()
                {
                    Width = legacy.Page.Width,
                    Height = legacy.Page.Height
                }
            };
        }

        protected PrinterType FindPrinterType(DbBootstrap.Migration.Model.Format legacy)
        {
            // A null legacy PrinterType throws here, before any query runs.
            var printerType = legacy.PrinterType.Trim();
            var initial = Session.Query<PrinterType>().FirstOrDefault(type => type.Name.Equals(printerType));
            if (initial == null)
            {
                // If the fallback type is missing too, null is returned and stored in
                // format.PrinterType.
                initial = Session.Query<PrinterType>().FirstOrDefault(type => type.Name.ToLower().Equals("dot matrix"));
            }

            return initial;
        }

        protected void FillDimensions(Format format, DbBootstrap.Migration.Model.Format legacy)
        {
            format.Dimensions = new Dimensions()
            {
                Corner = new Size()
                {
                    Width = legacy.Label.CornerWidth,
                    Height = legacy.Label.CornerHeight
                },
                Label = new Size()
                {
                    Width = legacy.Label.Width,
                    Height = legacy.Label.Height
                },
                Repeat = new Size()
                {
                    Width = legacy.Label.RepeatWidth,
                    Height = legacy.Label.RepeatHeight
                },
                HeightToContentFit = "1".Equals(legacy.UseLabelHeight),
                LabelMargins = new Margins()
            };
        }

        protected Unit ConvertUnitType(DbBootstrap.Migration.Model.Format legacy)
        {
            if (unitInchesDictionary.Contains(legacy.Units.Trim()))
            {
                return Unit.Inches;
            }
            return Unit.Millimeters;

        }
        protected CutType ConvertCutType(DbBootstrap.Migration.Model.Format legacy)
        {
            if (cutTypeButtDictionary.Contains(legacy.CutType.Trim()))
            {
                return CutType.Butt;
            }
            return CutType.Die;
        }

        protected void FillDecoration(Format format, DbBootstrap.Migration.Model.Format legacy)
        {
            // Apart from the font and the two colors, every decoration setting is a fixed default:
            // a border, no autosize, no flag and no wrapping.
            format.Decoration = new Decoration()
            {
                Font = this.ConvertFormatFont(legacy.Font),
                AutosizeContent = false,
                Flag = null,
                LabelBorder = true,
                LabelColor = legacy.Label.Color,
                PaperColor = legacy.Page.Color,
                WrapMode = WrapMode.NoWrap
            };
        }

        protected Font ConvertFormatFont(FontFormat legacy)
        {
            Font font = new Font()
            {
                Name = legacy.Name,
                Size = legacy.PointSize,
                Color = ColorConverterUtil.NormalizeLegacyFontColor(legacy.Color)
            };

            string fontStyle = legacy.Style;
            if (!string.IsNullOrWhiteSpace(fontStyle))
            {
                // Lowercasing makes the substring checks case-insensitive, so "Bold Italic" sets
                // Bold and Italics but not Underline; only "underlined" in full sets Underline.
                fontStyle = fontStyle.ToLower();
                font.Bold = fontStyle.Contains("bold");
                font.Italics = fontStyle.Contains("italic");
                font.Underline = fontStyle.Contains("underlined");
            }

            return font;
        }
    }
}
