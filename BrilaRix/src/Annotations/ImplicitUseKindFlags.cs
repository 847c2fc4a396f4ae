/*
 * Bit flags for kinds of implicit use, where Default, value 7, combines Access, Assign and
 * fixed-signature instantiation.
 */
using System;

namespace BrilaRix.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }
}
