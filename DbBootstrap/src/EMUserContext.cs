/*
 * An Entity Framework context holding favorite formats, recent formats and favorite wizards. Its
 * static constructor runs once, before first use. It registers a composite initializer that drops
 * and recreates the database and then runs IndexInitializer, and it initializes at once through a
 * short-lived instance.
 */
using BrilaRix.Model.UI;
using System;
using System.Data.Entity;


#pragma warning disable S1199 // Nested code blocks should not be used

namespace DbBootstrap
{
    class EMUserContext : DbContext
    {
        static EMUserContext()
        {
            CompositeDatabaseInitializer<EMUserContext> i = new CompositeDatabaseInitializer<EMUserContext>();
            i.AddInitializer(new DbInitializer());
            i.AddInitializer(new IndexInitializer<EMUserContext>());
            Database.SetInitializer(i);

            using (EMUserContext c = new EMUserContext())
            {
                // With force false, the initializer runs only if it has not yet run for this
                // context type.
                c.Database.Initialize(force: false);
            }
        }
        

        public DbSet<FavoriteFormat> FavoriteFormats { get; set; }
        public DbSet<RecentFormat> RecentFormats { get; set; }
        public DbSet<FavoriteWizard> FavoriteWizards { get; set; }

        public EMUserContext() : base()
        {
        }

        private class DbInitializer : DropCreateDatabaseAlways<EMUserContext>
        {
            protected override void Seed(EMUserContext context)
            {
                Console.Write("EMUserContext");
                base.Seed(context);
            }
        }
    }
}
