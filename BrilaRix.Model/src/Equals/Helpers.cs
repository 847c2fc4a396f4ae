using System.Collections;
using System.Collections.Generic;

namespace Equals
{
    // Common static helpers to minimize IL in assembly

    #region Helpers
    [System.CodeDom.Compiler.GeneratedCode("Equals.Fody", "1.4.6.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    static class Helpers
    {
        [System.CodeDom.Compiler.GeneratedCode("Equals.Fody", "1.4.6.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool CollectionEquals(IEnumerable left, IEnumerable right)
        {
            if (ReferenceEquals(left, right))
                return true;

            if (ReferenceEquals(left, null))
                return false;

            if (ReferenceEquals(right, null))
                return false;

            var l = left.GetEnumerator();
            var r = right.GetEnumerator();

            while (true)
            {
                var lm = !l.MoveNext();
                var rm = !r.MoveNext();

                if (lm && rm)
                    return true;

                if ((lm == false) && (rm == false))
                {
                    if (!Equals(l.Current, r.Current))
                        return false;
                }
                else
                    return false;
            }
        }
    }
    #endregion
}
