/*
 * NHibernate mapping for PrinterType. Each page-size component is flattened into two prefixed
 * columns, and the icon and disabled-action strings are stored as SQL text. Ids come from the
 * increment generator, which takes the current maximum plus one.
 */
using FluentNHibernate.Mapping;

namespace BrilaRix.Model.Mapping
{
    public class PrinterTypeMap : ClassMap<PrinterType>
    {
        public PrinterTypeMap() 
        {
            Id(x => x.Id, "Id").GeneratedBy.Increment();
            Map(x => x.Name).Length(ExtendedModel.PRINTER_TYPE_NAME_MAX_LENGTH);
            Map(x => x.PrinterGroup).Length(ExtendedModel.PRINTER_TYPE_GROUP_MAX_LENGTH);
            // The Max and Min components both have Height and Width, so explicit prefixed column
            // names keep the four columns distinct.
            Component(x => x.MaxPageSize, m =>
            {
                m.Map(x => x.Height).Column("MaxPageSize_Height");
                m.Map(x => x.Width).Column("MaxPageSize_Width");
            });
            Component(x => x.MinPageSize, m =>
            {
                m.Map(x => x.Height).Column("MinPageSize_Height");
                m.Map(x => x.Width).Column("MinPageSize_Width");
            });
            Map(x => x.System);
            Map(x => x.ContinuousPrint);
            Map(x => x.TwoSidedPrint);
            Map(x => x.IconName).Length(ExtendedModel.PRINTER_TYPE_ICON_NAME_MAX_LENGTH);
            Map(x => x.Icon).Length(ExtendedModel.PRINTER_TYPE_ICON_MAX_LENGTH).CustomSqlType("text");
            // Length still applies at mapping level, while CustomSqlType makes the schema column
            // text rather than a sized string.
            Map(x => x.DisabledActions).Length(ExtendedModel.PRINTER_TYPE_DISABLED_ACTIONS_MAX_LENGTH).CustomSqlType("text");
        }
    }
}
