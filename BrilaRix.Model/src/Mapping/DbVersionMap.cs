/*
 * Maps DbVersion for NHibernate: an Id column assigned by the increment generator, plus a Version
 * column.
 */
using BrilaRix.Model.DB;
using FluentNHibernate.Mapping;

namespace BrilaRix.Model.Mapping
{
    public class DbVersionMap : ClassMap<DbVersion>
    {
        public DbVersionMap()
        {
            Id(x => x.Id, "Id").GeneratedBy.Increment();
            Map(x => x.Version, "Version");
        }
    }
}
