using BrilaRix.Model.DB;
using System.Data.Entity;
using System.Linq;

namespace DbBootstrap
{
    /// <summary>
    /// Creates the indexes that [Index] marks on the entities of the context's DbSet properties.
    /// Properties that share an index name form one index; the table is named after its DbSet.
    /// </summary>
    public class IndexInitializer<T> : IDatabaseInitializer<T> where T : DbContext
    {
        public void InitializeDatabase(T context)
        {
            var sets = typeof(T).GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>));

            foreach (var set in sets)
            {
                var indexes = set.PropertyType.GetGenericArguments()[0].GetProperties()
                    .SelectMany(p => p.GetCustomAttributes(typeof(IndexAttribute), false).Cast<IndexAttribute>()
                        .Select(a => new { Index = a, Column = p.Name }))
                    .GroupBy(x => x.Index.Name ?? "IX_" + set.Name + "_" + x.Column);

                foreach (var index in indexes)
                {
                    var unique = index.First().Index.IsUnique ? "UNIQUE " : "";
                    var columns = string.Join(", ", index.Select(x => x.Column));
                    context.Database.ExecuteSqlCommand($"CREATE {unique}INDEX {index.Key} ON {set.Name} ({columns})");
                }
            }
        }
    }
}
