/*
 * Holds the class-name table shared across reads, mapping numeric class indexes to their names.
 */
namespace BrilaRix.Runtime.Panmark.Archive
{
    using System.Collections.Generic;

    public class ReadContext
    {
        public Dictionary<uint, string> RuntimeClassInfo { get; set; }

        public ReadContext()
        {
            RuntimeClassInfo = new Dictionary<uint, string>();
        }
    }
}
