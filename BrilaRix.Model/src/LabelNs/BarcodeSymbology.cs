/*
 * Barcode symbologies, both linear and two-dimensional; Codabar is value 0, so it is the default.
 */
namespace BrilaRix.Model.LabelNs
{
	public enum BarcodeSymbology
	{
		Codabar, 
		Code128A, 
		Code128Auto, 
		Code128B, 
		Code128C, 
		Code39, 
		Code39Extended, 
		Code93, 
		Code93Extended, 
		DataMatrix, 
		EanJan13, 
		EanJan8, 
		HibcHibcLic, 
		Interleaved2Of5, 
		MsiPlessey, 
		Pdf417, 
		Ucc128, 
		UpcA, 
		UpcESystem0, 
		UpcESystem1, 
		PostNetZipPlus4, 
		QrCode
	}
}
