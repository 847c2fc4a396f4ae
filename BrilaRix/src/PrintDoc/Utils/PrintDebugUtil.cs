using System.Collections.Generic;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Utils
{
	/// <summary>
	/// Provides operations with print debug options, like "$print-debug{page-h-grid}".
	/// </summary>
	public class PrintDebugUtil
	{
		/// <summary>
		/// An option is written between these markers, e.g. "$print-debug{page-h-grid}"; the inner
		/// names are the keys checked below.
		/// </summary>
		public const string BeginPrintDebug = "$print-debug{";
		public const string EndPrintDebug = "}";

		/// <summary>
		/// default constructor
		/// </summary>
		protected PrintDebugUtil()
		{
		}

		/// <summary>
		/// Returns PrintDebugUtil singleton
		/// </summary>
		/// <returns>PrintDebugUtil singleton</returns>
		public static PrintDebugUtil GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Returns debug options lookup. Debug options are disabled.
		/// </summary>
		/// <param name="doc">document</param>
		/// <returns>always null</returns>
		public SortedDictionary<string, string> GetDebugOptions(Document doc)
		{
		    // Because this returns null, every Is... check in this class returns false.
		    return null;
		}

		/// <summary>
		/// Returns true if full preview is enabled according to debug options.
		/// </summary>
		/// <param name="debugOptions">debug options lookup</param>
		/// <returns>true if options are not null and preview-enabled option is turned on</returns>
		public bool IsPrintPreviewEnabled(SortedDictionary<string, string> debugOptions)
		{
			// Only the presence of the key matters; the value stored under it is ignored.
			return debugOptions != null && debugOptions.ContainsKey("preview-enabled");
		}

		/// <summary>
		/// Returns true if horizontal grid should be printed.
		/// </summary>
		/// <param name="debugOptions">debug options lookup</param>
		/// <returns>true if debugOptions != null && horizontal grid option is on</returns>
		public bool IsPrintPageHGrid(SortedDictionary<string, string> debugOptions)
		{
			return debugOptions != null && debugOptions.ContainsKey("page-h-grid");
		}

		/// <summary>
		/// Returns true if vertical grid should be printed.
		/// </summary>
		/// <param name="debugOptions">debug options lookup</param>
		/// <returns>true if debugOptions != null && vertical grid option is on</returns>
		public bool IsPrintPageVGrid(SortedDictionary<string, string> debugOptions)
		{
			return debugOptions != null && debugOptions.ContainsKey("page-v-grid");
		}

		/// <summary>
		/// Returns true if clipping should be disabled.
		/// </summary>
		/// <param name="debugOptions">debug options lookup</param>
		/// <returns>true if debugOptions != null && clipping off option is on</returns>
		public bool IsClippingOff(SortedDictionary<string, string> debugOptions)
		{
			return debugOptions != null && debugOptions.ContainsKey("clipping-disabled");
		}

		protected static PrintDebugUtil Instance = new PrintDebugUtil();
	}
}
