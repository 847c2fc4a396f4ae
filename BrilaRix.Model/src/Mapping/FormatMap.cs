/*
 * Maps the Format entity to a single table with Fluent NHibernate. Scalar properties become
 * columns, the printer and media types become foreign-key references, and the template images
 * become a cascaded child collection. The nested value objects for page, dimensions, decoration
 * and two-sided preferences are flattened into prefixed columns of the same row. NHibernate reads
 * this map when its configuration is built, so renaming a column here changes the schema it
 * expects or generates.
 */
namespace BrilaRix.Model.Mapping
{
    using FluentNHibernate.Mapping;

    public class FormatMap : ClassMap<Format>
    {
        public FormatMap()
        {
            // Ids come from NHibernate's increment generator, which hands out the highest existing
            // Id plus one from within the process instead of relying on a database identity
            // column.
            Id(x => x.Id).GeneratedBy.Increment();
            // Name and the PrinterType reference below share this unique key name, so schema
            // generation emits one composite constraint. Two formats may both be called X if their
            // printer types differ, but not under the same printer type.
            Map(x => x.Name).UniqueKey("NamePrinterTypeIndex");
            Map(x => x.PartName);
            Map(x => x.Version);
            Map(x => x.CreatedBy);
            Map(x => x.Description);
            // Images load only when the collection is first touched. Saves and deletes of a Format
            // cascade to them, and an image removed from the collection is deleted rather than
            // left orphaned.
            this.HasMany(x => x.TemplateImages).LazyLoad().Cascade.AllDeleteOrphan();
            // Printer and media types are fetched together with the Format instead of as lazy
            // proxies, so the real objects are present once loading finishes.
            References(x => x.PrinterType, "PrinterType").UniqueKey("NamePrinterTypeIndex").LazyLoad(Laziness.False);
            References(x => x.MediaType, "MediaType").LazyLoad(Laziness.False);
            // Components have no table of their own: every nested value lives in the Format row.
            // The explicit prefixed column names keep property names that recur across components,
            // such as Top or Height, from colliding.
            Component(
                x => x.Page,
                m =>
                {
                    m.Component(
                        x => x.Layout,
                        c =>
                        {
                            c.Map(x => x.Columns, "Page_Layout_Columns");
                            c.Map(x => x.Rows, "Page_Layout_Rows");
                        });
                    m.Component(
                        x => x.Margins,
                        c =>
                        {
                            c.Map(x => x.Top, "Page_Margins_Top");
                            c.Map(x => x.Bottom, "Page_Margins_Bottom");
                            c.Map(x => x.Left, "Page_Margins_Left");
                            c.Map(x => x.Right, "Page_Margins_Right");
                        });
                    m.Component(
                        x => x.Size,
                        c =>
                        {
                            c.Map(x => x.Height, "Page_Size_Height");
                            c.Map(x => x.Width, "Page_Size_Width");
                        });
                    m.Map(x => x.OffsetX, "Page_OffsetX");
                    m.Map(x => x.OffsetY, "Page_OffsetY");
                });
            Component(
                x => x.Dimensions,
                m =>
                {
                    m.Component(
                        x => x.Label,
                        c =>
                        {
                            c.Map(x => x.Height, "Label_Height");
                            c.Map(x => x.Width, "Label_Width");
                        });
                    m.Component(
                        x => x.LabelMargins,
                        c =>
                        {
                            c.Map(x => x.Top, "Label_Margins_Top");
                            c.Map(x => x.Bottom, "Label_Margins_Bottom");
                            c.Map(x => x.Left, "Label_Margins_Left");
                            c.Map(x => x.Right, "Label_Margins_Right");
                        });
                    m.Component(
                        x => x.Repeat,
                        c =>
                        {
                            c.Map(x => x.Height, "Repeat_Height");
                            c.Map(x => x.Width, "Repeat_Width");
                        });
                    m.Component(
                        x => x.Corner,
                        c =>
                        {
                            c.Map(x => x.Height, "Corner_Height");
                            c.Map(x => x.Width, "Corner_Width");
                        });
                    m.Map(x => x.HeightToContentFit, "HeightToContentFit");
                });
            // An enum given as its own custom type is stored by its numeric value.
            Map(x => x.Unit, "Unit").CustomType<Unit>();
            Map(x => x.CutType, "CutType").CustomType<CutType>();
            Component(
                x => x.Decoration,
                m =>
                {
                    m.Component(
                        x => x.Font,
                        f =>
                        {
                            f.Map(x => x.Background, "Font_Background");
                            f.Map(x => x.Bold, "Font_Bold");
                            f.Map(x => x.Color, "Font_Color");
                            f.Map(x => x.Italics, "Font_Italics");
                            f.Map(x => x.Name, "Font_Name");
                            f.Map(x => x.Size, "Font_Size");
                            f.Map(x => x.Underline, "Font_Underline");
                            f.Map(x => x.Uppercase, "Font_Uppercase");
                        });
                    m.Map(x => x.LabelColor, "Decoration_LabelColor");
                    m.Map(x => x.PaperColor, "Decoration_PaperColor");
                    m.Map(x => x.WrapMode, "Decoration_WrapMode").CustomType<WrapMode>();
                    // The nullable enum lets this column hold null when no flag is set.
                    m.Map(x => x.Flag, "Decoration_Flag").CustomType<Flag?>();
                    m.Map(x => x.AutosizeContent, "Decoration_AutosizeContent");
                    m.Map(x => x.LabelBorder, "Decoration_LabelBorder");
                });
            Map(x => x.Protect, "Protect");
            Map(x => x.Password, "Password");
            Map(x => x.Gap, "Gap");
            Map(x => x.System, "System");
            Map(x => x.DynamicHeight, "DynamicHeight");
            Map(x => x.TextOrientation, "TextOrientation");
            Map(x => x.RotationAngle, "RotationAngle");
            // StringClob maps the watermark as unbounded text rather than a length-limited string
            // column; the template document and label below use the same type.
            Map(x => x.WaterMark, "WaterMark").CustomType("StringClob");
            Map(x => x.WaterMarkImgName, "WaterMarkImgName");
            Map(x => x.Template, "Template");
            Map(x => x.TemplatePassword, "TemplatePassword");
            Map(x => x.OriginalFormatName, "OriginalFormatName");
            Map(x => x.TemplateDocument, "TemplateDocument").CustomType("StringClob");
            Map(x => x.TemplateLabel, "TemplateLabel").CustomType("StringClob");
            Map(x => x.WireMode, "WireMode");
            Map(x => x.IsModified, "IsModified");
            // Two-sided print settings are flattened the same way, each column prefixed with
            // TwoSidedPreferences_.
            Component(
                x => x.TwoSidedPreferences,
                m =>
                {
                    m.Map(x => x.InvertedPrint, "TwoSidedPreferences_InvertedPrint");
                    m.Map(x => x.PrintOrderDisplay, "TwoSidedPreferences_PrintOrderDisplay");
                    m.Map(x => x.SameContentPrint, "TwoSidedPreferences_SameContentPrint");
                    m.Map(x => x.TwoSidedPrint, "TwoSidedPreferences_TwoSidedPrint");
                    m.Map(x => x.IsNew, "TwoSidedPreferences_IsNew");
                });
        }
    }
}
