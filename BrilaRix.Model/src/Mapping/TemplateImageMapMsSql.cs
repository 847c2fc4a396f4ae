/*
 * Maps TemplateImage with the same fields, but stores Content as varbinary(max), with Length set
 * to int.MaxValue so the binary is declared unbounded.
 */
namespace BrilaRix.Model.Mapping
{
    using FluentNHibernate.Mapping;

    public class TemplateImageMapMsSql : ClassMap<TemplateImage>
    {
        public TemplateImageMapMsSql()
        {
            Id(x => x.Id).GeneratedBy.Increment();
            Map(x => x.ImageId);
            Map(x => x.Content).CustomSqlType("varbinary(max)").Length(int.MaxValue);
        }
    }
}
