/*
 * Bit flags for what an implicit use covers, where WithMembers, value 3, joins Itself and Members.
 */
using System;

namespace BrilaRix.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }
}
