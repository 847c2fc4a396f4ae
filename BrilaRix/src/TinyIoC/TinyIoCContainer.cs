// Stands in for the TinyIoC container, whose copy in this folder holds only its enums: the
// members the program calls (Current, Register of an instance, Resolve), nothing else.
using System;
using System.Collections.Generic;

namespace TinyIoC
{
    public sealed class TinyIoCContainer
    {
        private static readonly TinyIoCContainer current = new TinyIoCContainer();

        private readonly Dictionary<Type, object> registrations = new Dictionary<Type, object>();

        /// <summary>
        /// The container shared by the whole application.
        /// </summary>
        public static TinyIoCContainer Current
        {
            get { return current; }
        }

        /// <summary>
        /// Registers one instance that every Resolve of RegisterType returns.
        /// </summary>
        public void Register<RegisterType>(RegisterType instance) where RegisterType : class
        {
            lock (registrations)
            {
                registrations[typeof(RegisterType)] = instance;
            }
        }

        public ResolveType Resolve<ResolveType>() where ResolveType : class
        {
            lock (registrations)
            {
                object instance;
                if (!registrations.TryGetValue(typeof(ResolveType), out instance))
                    throw new InvalidOperationException("Unable to resolve type: " + typeof(ResolveType).FullName);
                return (ResolveType)instance;
            }
        }
    }
}
