/*
 * NHibernate mapping for MediaType. The Id comes from the increment generator, which takes the
 * current maximum plus one. Name and icon name are length-limited, and the icon is stored with SQL
 * type text.
 */
using FluentNHibernate.Mapping;

namespace BrilaRix.Model.Mapping
{
    public class MediaTypeMap : ClassMap<MediaType>
    {
        public MediaTypeMap() 
        {
            Id(x => x.Id, "Id").GeneratedBy.Increment();
            Map(x => x.Name).Length(ExtendedModel.MEDIA_TYPE_NAME_MAX_LENGTH);
            Map(x => x.IconName).Length(ExtendedModel.MEDIA_TYPE_ICON_NAME_MAX_LENGTH);
            Map(x => x.Icon).Length(ExtendedModel.MEDIA_TYPE_ICON_MAX_LENGTH).CustomSqlType("text");
            Map(x => x.System);
        }
    }
}
