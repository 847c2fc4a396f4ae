/*
 * Returns a CommonEmbosserPrintingService already set up with the given configuration, for any
 * embosser type.
 */
using BrilaRix.PrintDoc.Embosser.Embosser20.Model;
using BrilaRix.PrintDoc.Embosser.Embosser20.Utils;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.Service {
	internal static class EmbosserFactory {
		public static IEmbosserPrintingService GetEmbosser(EmbosserType type, EmbosserConfiguration configuration) {
			var embosser = new CommonEmbosserPrintingService();
			embosser.Setup(configuration);
			return embosser;
		}
	}
}
