using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Equals
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerNonUserCode]
    [GeneratedCode("Equals.Fody", "1.4.6.0")]
    internal static class Helpers
    {
        [GeneratedCode("Equals.Fody", "1.4.6.0")]
        [DebuggerNonUserCode]
        public static bool CollectionEquals(IEnumerable left, IEnumerable right)
        {
            if (object.ReferenceEquals(left, right)) return true;
            if (object.ReferenceEquals(left, null)) return false;
            if (object.ReferenceEquals(right, null)) return false;

            IEnumerator le = left.GetEnumerator();
            IEnumerator re = right.GetEnumerator();

            while (true)
            {
                bool lc = !le.MoveNext();
                bool rc = !re.MoveNext();

                if ((lc == true) && (rc == true))
                    return true;

                if ((lc == false) && (rc == false))
                {
                    if (!object.Equals(le.Current, re.Current))
                        return false;
                }
                else
                    return false;
            }
        }
    }
}
