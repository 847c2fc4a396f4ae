/*
 * Exports every format stored in the database to the XML file database\brilarix.xml under the
 * application's base directory, using the migration model's format shape. Each stored format is
 * copied field by field into that shape, covering page size, margins, label dimensions, colors and
 * font. The list is written as the Formats of one serialized root object. Access goes through one
 * lazily created instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DbBootstrap.Migration.Model;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Runtime;
using FormatModel = DbBootstrap.Migration.Model.Format;
using NHibernate.Linq;

namespace BrilaRix.CommonUtils
{
    public class OldFormatUtil
    {
        private OldFormatUtil()
        {
        }

        public void UpdateFormatsXmlFile()
        {
            // Any exception, whether from the session, the file or a null nested object in a
            // format, is swallowed, so callers get no sign of failure.
            try
            {
                String formatsFile = Path.Combine(AppManager.Instance.BaseDir, @"database\brilarix.xml");
                using (var session = DbSessionProvider.Instance.OpenSession())
                {
                    // FileMode.Create replaces any existing file from the start.
                    using (var writer = new FileStream(formatsFile, FileMode.Create))
                    {
                        var serializer = new XmlSerializer(typeof(DbBootstrap.Migration.Model.Dalneto));
                        var result = new DbBootstrap.Migration.Model.Dalneto
                        {
                            Formats = ConvertToOldFormat(session.Query<Model.Format>().ToList())
                        };
                        serializer.Serialize(writer, result);
                    }
                }
            }
            catch (Exception) { }
        }

        protected System.Collections.Generic.List<FormatModel> ConvertToOldFormat(System.Collections.Generic.List<Model.Format> formats)
        {
            // Capacity matches the input count; an empty list yields an empty result.
            var oldFormats = new System.Collections.Generic.List<FormatModel>(formats.Count);

            if (!formats.IsEmpty())
            {
                formats.ForEach(f =>
                {
                    // Key is set to the format name, so formats that share a name get the same
                    // key. Units and cut type become names through ToString, and the printer type
                    // is stored as its Name.
                    oldFormats.Add(new FormatModel()
                    {
                        Name = f.Name,
                        Key = f.Name,
                        Author = f.CreatedBy,
                        Gap = f.Gap,
                        Description = f.Description,
                        Units = f.Unit.ToString(),
                        PrinterType = f.PrinterType.Name,
                        CutType = f.CutType.ToString(),
                        Rows = f.Page.Layout.Rows,
                        Columns = f.Page.Layout.Columns,
                        Page = new DbBootstrap.Migration.Model.Page()
                        {
                            Width = f.Page.Size.Width,
                            Height = f.Page.Size.Height,
                            BottomMargin = f.Page.Margins.Bottom,
                            TopMargin = f.Page.Margins.Top,
                            LeftMargin = f.Page.Margins.Left,
                            RightMargin = f.Page.Margins.Right,
                            Color = f.Decoration.PaperColor
                        },
                        Label = new LabelFormat()
                        {
                            Width = f.Dimensions.Label.Width,
                            Height = f.Dimensions.Label.Height,
                            CornerWidth = f.Dimensions.Corner.Width,
                            CornerHeight = f.Dimensions.Corner.Height,
                            RepeatWidth = f.Dimensions.Repeat.Width,
                            RepeatHeight = f.Dimensions.Repeat.Height,
                            Color = f.Decoration.LabelColor
                        },
                        Font = new FontFormat()
                        {
                            Name = f.Decoration.Font.Name,
                            PointSize = f.Decoration.Font.Size
                        }
                    });
                });
            }
            return oldFormats;
        }

        /// <summary>
        /// Lazy with a factory is thread-safe by default, so the instance is built once, on first
        /// use of Instance.
        /// </summary>
        private static readonly Lazy<OldFormatUtil> _instance = new Lazy<OldFormatUtil>(() => new OldFormatUtil());
        public static OldFormatUtil Instance => _instance.Value;
    }
}
