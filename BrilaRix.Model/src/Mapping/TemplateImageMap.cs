/*
 * Maps TemplateImage rows with increment ids, storing Content in a column of SQL type image.
 */
namespace BrilaRix.Model.Mapping
{
    using FluentNHibernate.Mapping;

    public class TemplateImageMap : ClassMap<TemplateImage>
    {
        public TemplateImageMap()
        {
            Id(x => x.Id).GeneratedBy.Increment();
            Map(x => x.ImageId);
            Map(x => x.Content).CustomSqlType("image");
        }
    }
}
