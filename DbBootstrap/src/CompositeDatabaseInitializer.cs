/*
 * Runs several Entity Framework database initializers as one, calling each in list order against
 * the same context. The list starts with the constructor's arguments and can change later through
 * AddInitializer and RemoveInitializer.
 */
using System.Collections.Generic;
using System.Data.Entity;

namespace DbBootstrap
{
    public class CompositeDatabaseInitializer<T> : IDatabaseInitializer<T> where T : DbContext
    {
        private readonly List<IDatabaseInitializer<T>> initializers;

        public CompositeDatabaseInitializer(params IDatabaseInitializer<T>[] databaseInitializers)
        {
            initializers = new List<IDatabaseInitializer<T>>();
            initializers.AddRange(databaseInitializers);
        }

        public void InitializeDatabase(T context)
        {
            // The calls run one after another, so each initializer works on the database as the
            // previous one left it.
            foreach (var i in initializers)
                i.InitializeDatabase(context);
        }

        public void AddInitializer(IDatabaseInitializer<T> databaseInitializer)
        {
            initializers.Add(databaseInitializer);
        }

        public void RemoveInitializer(IDatabaseInitializer<T> databaseInitializer)
        {
            initializers.Remove(databaseInitializer);
        }
    }
}
