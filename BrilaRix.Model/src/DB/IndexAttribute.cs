using System;

namespace BrilaRix.Model.DB
{
    /// <summary>
    /// Several indexes may share one property, so AllowMultiple is true; derived properties do not
    /// inherit the mark.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    public class IndexAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="IndexAttribute" /> class.</summary>
        /// <param name="name"></param>
        /// <param name="unique"></param>
        public IndexAttribute(string name, bool unique = false)
        {
            // A null name stands for a generated index name, per the Name documentation below.
            Name = name;
            // Properties that share one index name with the same flag are meant to form one index.
            IsUnique = unique;
        }

        /// <summary>Gets the nullable index name.</summary>
        /// <returns>The index name, or <see langword="null" /> for a generated index name.</returns>
        public string Name { get; private set; }

        /// <summary>Gets a value indicating whether this is a unique index.</summary>
        /// <returns>
        /// <see langword="true" /> if this is a unique index; otherwise <see langword="false" />.</returns>
        public bool IsUnique { get; private set; }
    }
}
