/*
 * Shared, eagerly created instance whose Assert throws InvalidOperationException carrying the
 * given message when the condition is false.
 */
using System;

namespace BrilaRix.CommonUtils {
   public class DebugUtil {

      protected static DebugUtil Instance = new DebugUtil();
      public bool Enable { get; set; }

      protected DebugUtil() {
         Enable = true;
      }

      public static DebugUtil GetInstance() {
         return Instance;
      }

      public void Assert(bool condition, string message = "") {
         if (!condition) {
            throw new InvalidOperationException(message);
         }
      }
   }
}
