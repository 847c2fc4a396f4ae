/*
 * Bit flags for collection access, where UpdatedContent, value 6, also carries the
 * ModifyExistingContent bit.
 */
using System;

namespace BrilaRix.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = ModifyExistingContent | 4
    }
}
