/*
 * Manages Windows printer setup for documents. It finds print queues and keeps a per-printer
 * PrinterInfo (printer name, raw DEVMODE bytes, offsets) through PrintSettings. It also pushes
 * media settings such as gap length, offsets and page size into that DEVMODE through native
 * GdiFunctions calls. A lookup starts from the document's format name, which selects a stored
 * printer name or falls back to the system default queue. The stored info is then re-validated,
 * and for Nice or Cab drivers it is patched and handed back to the driver to re-initialize.
 * PrinterInfo converts between DEVMODE bytes and PrintTicket objects and serializes itself to a
 * Base64 string kept on the document.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Printing;
using System.Printing.Interop;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows;
using com.epson.label.driver;
using BrilaRix.PrintDoc.Gdi;
using DevExpress.Mvvm;

namespace BrilaRix.PrintDoc {
	public class PrinterUtil {
		/// <summary>
		/// Shared singleton; PrinterInfo.PrintQueue also goes through it, so queue lookups use this
		/// instance's possibly overridden GetPrinterName.
		/// </summary>
		protected static PrinterUtil Instance = new PrinterUtil();

		protected PrintSettings PrintSettings = PrintSettings.GetInstance();
		protected FormatUtil FormatUtil = FormatUtil.GetInstance();
		protected MeasureUtil MeasureUtil = MeasureUtil.GetInstance();

		public virtual IMessageBoxService MessageBoxService => null;

		public static PrinterUtil GetInstance() {
			return Instance;
		}

		public virtual PrinterInfo GetPrinterInfo(BrilaRix.Model.Document doc) {
			string printerName = GetDefaultPrinter( doc );
			return GetPrinterInfo( doc , printerName );
		}

		/// <summary>
		/// Returns the stored info when its queue still resolves. Without stored info it builds one
		/// from the queue's default ticket. Stored info whose queue no longer resolves is deleted
		/// and null is returned, so callers must handle null.
		/// </summary>
		public virtual PrinterInfo GetPrinterInfo(BrilaRix.Model.Document doc, string printerName) {
			PrinterInfo result = PrintSettings.GetPrinterInfo( doc , printerName );
			
			// PrintQueue enumerates every local and connected queue on each read, so this check
			// costs a full queue scan.
			if ( result != null && result.PrintQueue != null ) {
				ValidateDevMode( doc, result );
				return result;
			}

			if ( result == null ) {
				result = CreateDefaultPrinterInfo(doc, printerName);
			} else {
				//workaround: printer info is not valid anymore: printer or driver is not network for example so we cannot get print queue
				PrintSettings.RemovePrinterInfo( printerName ); 
				// Null here stops the validation below, so a stale entry yields null rather than a
				// fresh default.
				result = null;
			}

			if ( result != null ) {
				ValidateDevMode( doc, result );
			}
			return result;
		}

		/// <summary>
		/// Creates new printer info using default printer settings and 
		/// document settings
		/// </summary>
		public virtual PrinterInfo CreateDefaultPrinterInfo(BrilaRix.Model.Document doc, string printerName) {
			// Returns null if no queue has this name, because the lookup returns
			// null.
			PrintQueue printQueue = GetPrintQueueByPrinterName(printerName);
			if (printQueue == null) {
				return null;
			}
			PrintTicket printTicket = printQueue.DefaultPrintTicket;
			// The ticket is cloned before conversion so the queue's default ticket is not shared.
			// Offsets come from the page's X/Y offsets, and nothing is persisted until
			// SetPrinterInfo.
			PrinterInfo result = new PrinterInfo( printerName, printTicket.Clone() ) {
				Offsets = new BrilaRix.Model.Margins { Top = doc.Format.Page.OffsetY, Left = doc.Format.Page.OffsetX }
			};
			return result;
		}

		/// <summary>
		/// Persists the info and also writes its Base64 form into doc.PrinterInfo, so the document
		/// carries a copy independent of PrintSettings.
		/// </summary>
		public virtual void SetPrinterInfo(BrilaRix.Model.Document doc, PrinterInfo printerInfo) {
			if (printerInfo.DevMode == null) {
				// configure printer info from default printer
				PrintQueue printQueue = GetPrintQueueByPrinterName(printerInfo.PrinterName);
				// The rebuilt object keeps only the name. Offsets and PrintAsImage from the
				// argument are not carried over, and this constructor leaves Offsets null.
				printerInfo = new PrinterInfo( printerInfo.PrinterName, printQueue.DefaultPrintTicket) ;
			}
			// Validation runs before storing, so Nice and Cab drivers always get the document's
			// gap length rewritten into the stored DEVMODE.
			ValidateDevMode( doc, printerInfo );
			PrintSettings.SetPrinterInfo( doc, printerInfo );
			doc.PrinterInfo = printerInfo.ToString();
		}

		public virtual bool InitDevMode(PrinterInfo printerInfo) {
			// The array is pinned so the garbage collector cannot move it while native code reads
			// and writes through its address. Every pinning method frees the handle in finally.
			GCHandle handle = GCHandle.Alloc(printerInfo.DevMode, 
			                                 GCHandleType.Pinned);
			try {
				// Uses the same native routine as the dialog path, but with no owner window and
				// the last flag false. The driver updates the pinned DEVMODE in place, and a
				// nonzero native result means success.
				return GdiFunctions.ShowPrinterProperties(printerInfo.PrinterName, 
				                                      handle.AddrOfPinnedObject(), 
				                                      IntPtr.Zero, 
				                                      false) != 0;
			} finally {
				handle.Free();
			}
		}

		/// <summary>
		/// Paper 0 with explicit width and height (tenths of a millimetre, as SetPageSize computes
		/// them) requests a custom size. A nonzero paper id selects a listed size.
		/// </summary>
		public virtual bool SetPageInfo(PrinterInfo printerInfo, 
		                                short paper, 
		                                short width, 
		                                short height, 
		                                bool dmPaperSizeFlagIsNotRequired = false, 
		                                bool isDoubleSidedPrinter = false, 
		                                bool alwaysSetDimensions = false) {
			GCHandle handle = GCHandle.Alloc(printerInfo.DevMode, 
			                                 GCHandleType.Pinned);
			try {
				return GdiFunctions.SetPageInfo(printerInfo.PrinterName, 
				                                handle.AddrOfPinnedObject(), 
				                                paper, 
				                                width, 
				                                height, 
				                                dmPaperSizeFlagIsNotRequired,
				                                isDoubleSidedPrinter, 
				                                alwaysSetDimensions);
			} finally {
				handle.Free();
			}
		}

		/// <summary>
		/// Copies the DEVMODE into an unmanaged block because PrinterSettings.SetHdevmode takes a
		/// memory handle. SetHdevmode copies the data, so freeing the block afterwards is fine.
		/// </summary>
		public virtual void SetDevMode(PrinterSettings settings, PrinterInfo printerInfo) {
			if (settings == null) {
				throw new ArgumentNullException("settings");
			}
			var devmode = printerInfo.DevMode;
			if (devmode == null) {
				throw new InvalidOperationException("Devmode cannot be null");
			}
			DumpBinary(devmode, "setdevmode.bin");

			IntPtr nativeDevmode = Marshal.AllocHGlobal(devmode.Length);
			try {
				Marshal.Copy(devmode, 0, nativeDevmode, devmode.Length);
				settings.SetHdevmode(nativeDevmode);
			} finally {
				if (nativeDevmode != IntPtr.Zero) {
					Marshal.FreeHGlobal(nativeDevmode);
				}
			}
		}

		private static void DumpBinary(byte[] data, string name) {
		}

		/// <summary>
		/// Update driver params
		/// </summary>
		protected virtual void ValidateDevMode(BrilaRix.Model.Document doc, PrinterInfo printerInfo) {
			// Nice drivers take the branch and return, so the Cab check below is never reached for
			// them. DEVMODEs of other drivers are left untouched.
			if (IsNiceDriver(printerInfo.DevMode)) {
				if (FormatUtil.IsSupportGapLength(doc.Format) && !FormatUtil.IsContinuousTape(doc.Format)) {
					//set gap length in mm
					int gapLen = (int)Math.Round(MeasureUtil.ConvertMeasure(doc.Format.Gap,
						BrilaRix.Model.Unit.Millimeters,
						doc.Format.Unit)*10);
					SetPrinterParameter(printerInfo.DevMode, "gapLen", gapLen.ToString(CultureInfo.InvariantCulture));
				} else {
					// Continuous tape or formats without gap support send an explicit zero, so a
					// previous gap value is overwritten.
					SetPrinterParameter(printerInfo.DevMode, "gapLen", "0");
				}
				// Lets the driver re-initialize its DEVMODE after the private parameter changed.
				InitDevMode(printerInfo);
				return;
			}

			if (IsCabDriver(printerInfo.DevMode)) {
				if (FormatUtil.IsSupportGapLength(doc.Format) && !FormatUtil.IsContinuousTape(doc.Format)) {
					//set gap length in mm
					int gapLen = (int)Math.Round(MeasureUtil.ConvertMeasure(doc.Format.Gap,
						BrilaRix.Model.Unit.Millimeters,
						doc.Format.Unit) * 10);
					SetPrinterParameter(printerInfo.DevMode, "gapLen", gapLen.ToString(CultureInfo.InvariantCulture));
				}
				else {
					SetPrinterParameter(printerInfo.DevMode, "gapLen", "0");
				}
				InitDevMode(printerInfo);
			}
		}

		public virtual bool IsNiceDriver(byte[] devMode) {
			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			try {
				return GdiFunctions.IsNiceDriver(handle.AddrOfPinnedObject());
			} finally {
				handle.Free();
			}
		}

		public virtual bool IsCabDriver(byte[] devMode) {
			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			try {
				return GdiFunctions.IsCabDriver(handle.AddrOfPinnedObject());
			} finally {
				handle.Free();
			}
		}

		public virtual bool IsPageRotated(byte[] devMode) {
			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			try {
				return GdiFunctions.IsPageRotated(handle.AddrOfPinnedObject());
			} finally {
				handle.Free();
			}
		}

		public virtual bool IsLsPanTher(byte[] devMode) {
			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			try {
				// This native call reports through an int, so nonzero counts as true.
				return GdiFunctions.IsLsPanTher(handle.AddrOfPinnedObject()) != 0;
			} finally {
				handle.Free();
			}
		}

		/// <summary>
		/// Writes a named private driver parameter into the pinned DEVMODE. Returns true when the
		/// native call reports nonzero.
		/// </summary>
		protected virtual bool SetPrinterParameter(byte[] devMode, string paramName, string value) {
			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			try {
				return GdiFunctions.SetDriverParam(handle.AddrOfPinnedObject(), paramName, value) != 0;
			} finally {
				handle.Free();
			}
		}

		public virtual bool SetPrinterCommand(PrinterInfo printerInfo, string command) {
			// The command text is stored as the driver's "startCommand" parameter.
			return SetPrinterParameter(printerInfo.DevMode, "startCommand", command);
		}


		public virtual string GetPrinterName(byte[] devMode) {
			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			StringBuilder sb = new StringBuilder(33);
			try {
				// The native call returns the length it needs. When that exceeds the buffer, the
				// buffer is grown to that size and the call is repeated, so long names are not cut
				// short.
				int result = GdiFunctions.GetPrinterName(handle.AddrOfPinnedObject(), sb, sb.Capacity);
				if (result > sb.Capacity) {
					sb.Capacity = result;
					GdiFunctions.GetPrinterName(handle.AddrOfPinnedObject(), sb, sb.Capacity);
				}
				return sb.ToString();
			} finally {
				handle.Free();
			}
			
		}

		/// <summary>
		/// Show printer properties dialog and apply to default printer
		/// </summary>
		public virtual void ShowPropertiesDialog(IntPtr hWnd, BrilaRix.Model.Document doc) {
			// Uses the document's stored or default printer, and does nothing when no usable info
			// exists.
			PrinterInfo printerInfo = GetPrinterInfo(doc);
			if (printerInfo == null) {
				return;
			}
			GCHandle devModeHandle = GCHandle.Alloc(printerInfo.DevMode,
					GCHandleType.Pinned);
			// A nonzero dialog result persists the edited DEVMODE. SetPrinterInfo re-runs
			// validation, so for Nice and Cab drivers the gap value is reset to the document's
			// value.
			if ( ShowPrinterPropertiesInternal(hWnd , devModeHandle, printerInfo.PrinterName) != 0 ) {
				SetPrinterInfo( doc, printerInfo );
			}
			devModeHandle.Free();
		}

		public virtual void SetDevMode(string printerName, byte[] devMode) {
			GCHandle handle = GCHandle.Alloc(devMode,
							 GCHandleType.Pinned);
			try {
				// A zero native result is turned into an exception rather than returned.
				if (GdiFunctions.SetDevMode(printerName, handle.AddrOfPinnedObject()) == 0) {
					throw new InvalidOperationException(
						"Cannot perform set dev mode"
						);
				}
			} finally {
				handle.Free();
			}
		}
	
		public virtual List<PrintQueue> GetPrintQueues() {
			LocalPrintServer localPrintServer = new LocalPrintServer();
			// No default queue is taken to mean no printers, and the queues are then not
			// enumerated at all.
			if (localPrintServer.DefaultPrintQueue == null) {
				return new List<PrintQueue>();
			}
			return
				new List<PrintQueue>(
					localPrintServer.GetPrintQueues(new[] {
					                                	EnumeratedPrintQueueTypes.Local,
					                                	EnumeratedPrintQueueTypes.Connections
					                                }));
		}
		
		public virtual PrinterStatus GetPrinterState(string printerDevice) {
			PrinterStatus result = PrinterStatus.Unknown;
			// Escapes backslashes and single quotes for the WMI object path. For example,
			// \\srv\lab becomes \\\\srv\\lab. A null name becomes an empty id.
			string escapedDevice = (printerDevice ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
			using ( ManagementObject printer = new ManagementObject("win32_printer.DeviceId='" + escapedDevice + "'") ){
				try {
					printer.Get();
					// The WMI PrinterStatus integer is cast straight to the enum. Any WMI or
					// conversion failure yields Unknown.
					result = (PrinterStatus)Convert.ToInt32(printer.Properties["PrinterStatus"].Value);
				}
				catch ( Exception ) {
					return PrinterStatus.Unknown;
				}
			}

			return result;
		}

		public virtual PrintQueue GetDefaultPrintQueue() {
			LocalPrintServer localPrintServer = new LocalPrintServer();
			return localPrintServer.DefaultPrintQueue;
		}

		public virtual PrintQueue GetPrintQueueByPrinterName(string printerName) {
			List<PrintQueue> queues = GetPrintQueues();
			try {
				// Matches the queue's FullName exactly, case-sensitive and ordinal. First throws
				// when nothing matches, and that throw becomes null, so a missing or null name
				// returns null.
				return queues.First( q => GetPrinterName(q).Equals(printerName));
			}
			catch (InvalidOperationException e) {
				Trace.WriteLine(e);
				return null;
			}
		}

		/// <summary>
		/// Obtains system printer info for the passed parameters
		/// </summary>
		public virtual PrinterInfo GetSystemPrinterInfo(string printerName) {
			PrintQueue printQueue = GetPrintQueueByPrinterName(printerName);
			// Has no null check. An unknown name fails here rather than returning null.
			return new PrinterInfo( printerName , printQueue.DefaultPrintTicket.Clone());
		}

		public virtual void SetDefaultPrinter(BrilaRix.Model.Document doc, string printerName) {
			// The default printer is keyed by format name, so every document with the same format
			// name shares it.
			PrintSettings.SetDefaultPrinter( doc.Format.Name , printerName );
		}


		public virtual void SetPrintOffsets(BrilaRix.Model.Document document, BrilaRix.Model.Margins offset, bool persist) {
				// The offsets are cloned so later edits by the caller do not reach the document.
				// The clone is applied to the document at once.
				var localOffsets = offset.Clone();
				document.Offsets = localOffsets;
			
				if (persist) {
					// Persistence is deferred until the current PrintSettings transaction closes.
					// It then runs in its own transaction, which is rolled back and rethrown on
					// any exception and committed otherwise.
					PrintSettings.RegisterOnTransactionClosed( () => {
					                                           	PrintSettings.BeginTransaction();
					                                           	try {
					                                           		PrinterInfo printerInfo = GetPrinterInfo(document);
					                                           		// A printer whose queue is unavailable has no stored entry left; the document keeps the offsets.
					                                           		if (printerInfo != null) {
					                                           			// The document and the stored printer info share
					                                           			// this same Margins instance from here on.
					                                           			printerInfo.Offsets = localOffsets;
					                                           			SetPrinterInfo(document, printerInfo);
					                                           		}
					                                           	} catch (Exception) {
					                                           		PrintSettings.RollbackTransaction();
					                                           		throw;
					                                           	}
					                                           	PrintSettings.CommitTransaction();
					                                           });
				}
		}

		/// <summary>
		/// Obtains effective margins used for printer. Effective margins are 
		/// calculated by adding printer offsets and margins specified for page.
		/// </summary>
		public virtual BrilaRix.Model.Margins EffectiveMargins(BrilaRix.Model.Document document) {
			BrilaRix.Model.Margins printerOffsets = GetPrintOffsets( document );
			// Page margins are cloned and missing margins start at zero. Only Top and Left receive
			// the offsets, so Right and Bottom stay as set on the page. For example, top 2 plus
			// offset 1 gives 3.
			BrilaRix.Model.Margins pageMargins = document.Format.Page.Margins?.Clone();
			if (pageMargins == null) pageMargins = new BrilaRix.Model.Margins();
			if (printerOffsets != null) {
				pageMargins.Top += printerOffsets.Top;
				pageMargins.Left += printerOffsets.Left;
			}
			return pageMargins;
		}

		/// <summary>
		/// Gets printer offsets for current document, returns new object
		/// </summary>
		public virtual BrilaRix.Model.Margins GetPrintOffsets(BrilaRix.Model.Document document) {
			try {
				// Offsets set on the document win over the printer's stored offsets. Both paths
				// return a copy.
				if (document.Offsets != null) return document.Offsets.Clone();
				PrinterInfo printerInfo = GetPrinterInfo(document);
				// When GetPrinterInfo returns null, this line throws. The catch below then also
				// yields zero margins.
				return printerInfo.Offsets != null ? printerInfo.Offsets.Clone() : new BrilaRix.Model.Margins();
			} catch( Exception ) {

			}
			return new BrilaRix.Model.Margins();
		}

		public virtual bool IsNicePrinterSelected(BrilaRix.Model.Document doc) {
			try {
				var printerInfo = GetPrinterInfo(doc);
				// No printer or any exception counts as not selected.
				return printerInfo != null && IsNiceDriver( printerInfo.DevMode );
			} catch (Exception) {
				return false;
			}
		}

		protected virtual int ShowPrinterPropertiesInternal(IntPtr hWnd,GCHandle handle, string printerName) {
			return GdiFunctions.ShowPrinterProperties( printerName,
																								 handle.AddrOfPinnedObject(),
																								 hWnd, true);
		}

		protected virtual string GetPrinterName(PrintQueue queue) {
			return queue.FullName;
		}

		public virtual string GetDefaultPrinter(BrilaRix.Model.Document doc) {
			// A stored per-format printer name is preferred. Otherwise the system default queue's
			// FullName is used, and the result stays null when no default exists.
			string result = PrintSettings.GetDefaultPrinter( doc.Format.Name );
			if (string.IsNullOrEmpty( result) ) {
				PrintQueue printQueue = GetDefaultPrintQueue();
				if ( printQueue != null) {
					result = GetPrinterName(printQueue);									
				}
			}
			return result;
		}

		public virtual bool HasPrinters() {
			return GetDefaultPrintQueue() != null;
		}

		/// <summary>
		/// Obtains Phisical Margins in units. These usually equal page offset
		/// printer offset in pixels is ignored.
		/// </summary>
		public virtual BrilaRix.Model.Margins GetPhysicalMargins( PrinterInfo printerInfo , BrilaRix.Model.Unit? targetUnits) {
			// A missing queue reaches the inner overload as null. Its catch then turns the failure
			// into zero margins.
			PrintQueue queue = GetPrintQueueByPrinterName( printerInfo.PrinterName );
			PrintTicket t = printerInfo.PrintTicket;
			try {
				return GetPhysicalMargins(queue, t.Clone(), targetUnits);
			} catch (Exception e) {
				return new BrilaRix.Model.Margins();
			}
			

		}

		/// <summary>
		/// Obtains Phisical Margins in units. These usually equal page offset
		/// printer offset in pixels is ignored.
		/// </summary>
		public virtual BrilaRix.Model.Margins GetPhysicalMargins(PrintQueue queue, PrintTicket printTicket, BrilaRix.Model.Unit? targetUnits) {
			try {
				// PageImageableArea origins are in 1/96 inch. They are converted from "px" when
				// target units are given, and returned raw otherwise. Any failure yields zero
				// margins.
				PageImageableArea extent = queue.GetPrintCapabilities( printTicket.Clone() ).PageImageableArea;
				if (targetUnits != null)
				return new BrilaRix.Model.Margins(){Top = (float)MeasureUtil.ConvertMeasure(extent.OriginHeight , targetUnits.Value , "px"),
					Left = (float)MeasureUtil.ConvertMeasure(extent.OriginWidth, targetUnits.Value, "px")};
				return new BrilaRix.Model.Margins() { Top = (float)extent.OriginHeight, Left = (float)extent.OriginWidth };
			} catch (Exception e) {
				return new BrilaRix.Model.Margins();
			}

		}


		/// <summary>
		/// Adds offsets to print ticket if driver is a Nice driver
		/// </summary>
		public virtual PrintTicket AddOffsetsToPrintTicket(string printerName, PrintTicket printTicket, BrilaRix.Model.Margins offsets, BrilaRix.Model.Unit units) {
			// Wraps the ticket to reach its DEVMODE. Other drivers get the original ticket back
			// unchanged.
			PrinterInfo printerInfo = new PrinterInfo(printerName, printTicket);
			if (!IsNiceDriver(printerInfo.DevMode)) {
				return printTicket;
			}
			// Only the top offset is applied, as "yOffset" in tenths of a millimetre. For example,
			// 1.5 mm becomes 15.
			int offY = (int) Math.Round(MeasureUtil.ConvertMeasure(offsets.Top, BrilaRix.Model.Unit.Millimeters, units) * 10);
			SetPrinterParameter(printerInfo.DevMode, "yOffset", offY.ToString(CultureInfo.InvariantCulture));

			// Returns a ticket newly converted from the modified DEVMODE.
			return printerInfo.PrintTicket;
		}


		public virtual void SetPageSize(PrinterInfo printerInfo, BrilaRix.Model.Size pageSize, bool continious = false, BrilaRix.Model.Unit? sizeUnit = null) {
			PrintTicket printTicket = printerInfo.PrintTicket;
			double width = pageSize.Width;
			double height = pageSize.Height;
			// With a unit given, the size is converted to 1/96-inch units. For example, 4 in
			// becomes 384. Without a unit, pageSize must already be in those units.
			if ( sizeUnit.HasValue ) {
				width = MeasureUtil.ConvertMeasure(width, BrilaRix.Model.Unit.Inches, sizeUnit.Value)*96;
				height = MeasureUtil.ConvertMeasure(height, BrilaRix.Model.Unit.Inches, sizeUnit.Value) * 96;
			}
			if (IsLsPanTher(printerInfo.DevMode)) {
				// For LsPanTher drivers the width is forced to 96 units, regardless of the
				// request.
				width = 96;
			}
			Trace.WriteLine( String.Format("SetPageSize: requested size->({0}, {1}) ", width, height));
			// Converts to tenths of a millimetre. For example, 384 / 96 = 4 in = 101.6 mm, giving
			// 1016.
			double w = MeasureUtil.ConvertMeasure(width / 96d , BrilaRix.Model.Unit.Millimeters, BrilaRix.Model.Unit.Inches)* 10;
			double h = MeasureUtil.ConvertMeasure(height / 96d, BrilaRix.Model.Unit.Millimeters, BrilaRix.Model.Unit.Inches) * 10;
			PageMediaSize mediaSize = new PageMediaSize(width, height);
			bool result = false;
			try {
				// First tries a custom size (paper 0). Any exception here, including a queue that
				// cannot be resolved, leaves result false and leads to the fallback.
				result = SetPageInfo(printerInfo, 0, (short)Math.Round(w), (short)Math.Round(h), IsEpdiPrinter(printerInfo.PrinterName), IsDoubleSidePrinter(printerInfo.PrintQueue.Description));
			} catch (Exception e) {
				Trace.WriteLine( e );
			}
			if (!result) {
				//workaround: Since we cannot set custom page sizes, we need to find out something appropriate
				//if such size defined for printer already
				Trace.WriteLine("SetPageSize: Printer doesn't supports custom page sizes. We will find fixed sizes.");
				PrintQueue queue = GetPrintQueueByPrinterName(printerInfo.PrinterName);
				// Looks for the closest size the driver lists. When none is found, the requested
				// size is sent with no paper name, which becomes paper id 0.
				PageMediaSize newSize = FindMediaSize(queue, printTicket, continious, width, height);
				if (newSize == null) {
					Trace.WriteLine("SetPageSize: was not able to find apropriate fixed size.");
					newSize = mediaSize;
				} else {
					Trace.WriteLine(String.Format("SetPageSize: Found '{0}' paper", newSize));
				}
				// The second attempt clears all three flags. Failure is only traced, and nothing
				// is reported to the caller.
				result = SetPageInfo(printerInfo, (short)newSize.PageMediaSizeName.GetValueOrDefault(),
					                (short)Math.Round(MeasureUtil.ConvertMeasure(newSize.Width.GetValueOrDefault() / 96d, BrilaRix.Model.Unit.Millimeters, BrilaRix.Model.Unit.Inches) * 10),
					                (short)Math.Round(MeasureUtil.ConvertMeasure(newSize.Height.GetValueOrDefault() / 96d, BrilaRix.Model.Unit.Millimeters, BrilaRix.Model.Unit.Inches) * 10),
					                dmPaperSizeFlagIsNotRequired:false, isDoubleSidedPrinter:false, alwaysSetDimensions:false);
				if ( !result ) {
					Trace.WriteLine(String.Format("!!!!!!!!!!!!!!!!!!!!!!!! Unable to set up page size !!!!!!!!!!!!!!!!!!!! {0}", newSize));
				}
				Trace.WriteLine(String.Format("SetPageSize: Set up page size '{0}' ", printerInfo.PrintTicket.PageMediaSize));
				DumpBinary(printerInfo.DevMode, "set_page_size_devmode.bin");
			} else {
				Trace.WriteLine("SetPageSize: Printer supports custom page sizes");
			}
		}

		public virtual bool IsDoubleSidePrinter(string printQueueDescription) {
			// don't know why but windows don't want to identify <cab labelrecord> descriptions
			if (printQueueDescription.Contains("cab-XD Q4") || printQueueDescription.Contains("DP4300HD")) {
				return true;
			}

			return false;
		}

		public virtual bool IsMpEpsonDriver(byte[] devMode) {
			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			try {
				return GdiFunctions.IsMpEpsonDriver(handle.AddrOfPinnedObject());
			} finally {
				handle.Free();
			}
		}

		protected virtual MessageBoxResult ShowMessage(string messageBoxText, string caption, MessageBoxButton boxButton) {
			return MessageBox.Show(messageBoxText, caption, boxButton);
		}

		public virtual bool MpSetPageSize(string printerName, byte[] devMode, BrilaRix.Model.Unit unit, BrilaRix.Model.Size pageSize, short paperId) {
			// Sizes in tenths of a millimetre, truncated by the short cast rather than rounded.
			// For example, 50.07 mm gives 500.7, which becomes 500.
			double w = MeasureUtil.ConvertMeasure(pageSize.Width, BrilaRix.Model.Unit.Millimeters, unit)* 10;
			double h = MeasureUtil.ConvertMeasure(pageSize.Height, BrilaRix.Model.Unit.Millimeters, unit) * 10;

			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			try {
				return GdiFunctions.MPSetPageSize(printerName, handle.AddrOfPinnedObject(), paperId,
				                                 (short)w, (short)h);
			} finally {
				handle.Free();
			}
		}

		public virtual int MpGetResolution(byte[] devMode) {
			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			try {
				return GdiFunctions.MpGetResolution(handle.AddrOfPinnedObject());
			} finally {
				handle.Free();
			}
		}

		public virtual int GetCassetteTapeWidth(string printerName, byte[] devMode, BrilaRix.Model.Unit unit, BrilaRix.Model.Size pageSize, short paperId) {

			int resultTapeWidth = 0;
			double w = MeasureUtil.ConvertMeasure(pageSize.Width, BrilaRix.Model.Unit.Millimeters, unit) * 10;
			double h = MeasureUtil.ConvertMeasure(pageSize.Height, BrilaRix.Model.Unit.Millimeters, unit) * 10;

			GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
			try {
				resultTapeWidth = GdiFunctions.GetCassetteTapeWidth(printerName, handle.AddrOfPinnedObject(), paperId, (short)w, (short)h);
				// Native results 0 and -1 are passed straight back to the caller.
				if (resultTapeWidth == 0 || resultTapeWidth == -1) {
					return resultTapeWidth;
				}
				// compare document tape width and selected cassette tape width
				if (resultTapeWidth > (int)w) {
					// The width shown is in whole millimetres by integer division. For example,
					// 125 shows as 12.
					if (ShowMessage(string.Format(BrilaRix.Resources.Localization.Messages.Resources.CassetteWidthLargerThanFormatWidth, (resultTapeWidth / 10).ToString()),
						BrilaRix.Resources.Localization.Controls.Resources.Warning,
						MessageBoxButton.YesNo) == MessageBoxResult.No) {
						return -3;
					}
					return resultTapeWidth;
				}
			} finally {
				handle.Free();
			}

			return resultTapeWidth;
		}

		public virtual bool IsEpdiPrinter(string printerName) {
			try {
				EPDMControl printerObj = EPDMControl.GetInstance();
				try {
					// Opening the printer against the "FILE:" port decides the answer. Success
					// means true and any failure means false, and the connection is always closed.
					printerObj.Open(printerName, "FILE:");
					return true;
				} catch (Exception e) {
					return false;
				} finally {
					printerObj.Close(true);
				}
			}
			catch (Exception e) {
				return false;
			}
			
		}


		protected virtual PageMediaSize FindMediaSize(PrintQueue printQueue, PrintTicket printTicket, bool continious, double w, double h) {
			StringBuilder sb = new StringBuilder();
			// The first call with a one-character buffer asks for the length required. A negative
			// value means no list is available.
			int neededBufLen = GdiFunctions.GetAvailablePages(GetPrinterName(printQueue), null, sb, 1);
			if (neededBufLen < 0) {
				return null;
			}
			sb.Capacity = neededBufLen;
			if (GdiFunctions.GetAvailablePages(GetPrinterName(printQueue),
				null,
				sb,
				neededBufLen) <= 0) {
				return null;
			}

			List<PageMediaSize> sizes = ParseMediaSizes(sb);

			double minSw = 99999;
			double minSh = 99999;
			PageMediaSize resultSize = null;
			// A size replaces the current best only if its width difference is no larger and its
			// height difference strictly smaller. For a 400×300 request, 400×600 (0, 300) is
			// taken, and then 410×300 is skipped because its width is 10 off.
			foreach (PageMediaSize pageMediaSize in sizes) {
				double sw = Math.Abs(pageMediaSize.Width.GetValueOrDefault() - w);
				if (sw > minSw) {
					continue;
				}
				double sh = Math.Abs(pageMediaSize.Height.GetValueOrDefault() - h);
				if (sh < 0 || sh >= minSh) {
					continue;
				}
				minSw = sw;
				minSh = sh;
				resultSize = pageMediaSize;
			}

			return resultSize;
		}

		protected virtual List<PageMediaSize> ParseMediaSizes(StringBuilder papers) {
			List<PageMediaSize> result = new List<PageMediaSize>();
			StringBuilder sb = new StringBuilder(100);
			// Entries are split at "\r\n", and only text ending with that pair is added. Each
			// entry's part after "->" holds width, height and paper id, separated by commas.
			for (int i = 0; i < papers.Length; i++) {
				if (papers[i] == '\r' && papers[i + 1] == '\n') {
					i += 2;
					string[] exp = sb.ToString().Split(new[] { "->" }, StringSplitOptions.None)[1].Split(new[] { ',' });
					// Width and height arrive in tenths of a millimetre and become 1/96-inch
					// units. For example, 1000 is 100 mm, which is 3.937 in, giving about 377.95.
					var w = (float)MeasureUtil.ConvertMeasure((int.Parse(exp[0]) / 10.0), BrilaRix.Model.Unit.Inches, BrilaRix.Model.Unit.Millimeters) * 96.0f;
					var h = (float)MeasureUtil.ConvertMeasure((int.Parse(exp[1]) / 10.0), BrilaRix.Model.Unit.Inches, BrilaRix.Model.Unit.Millimeters) * 96.0f;
					int paperId = int.Parse(exp[2]);
					result.Add(new PageMediaSize((PageMediaSizeName)paperId, w, h));
					sb.Clear();
				} else {
					sb.Append(papers[i]);
				}
			}
			return result;
		}

		public virtual string GetPrinterPort(string printerName) {
			// Returns null when no queue matches or the queue has no port.
			return GetPrintQueueByPrinterName(printerName)?.QueuePort?.Name;
		}

		/// <summary>
		/// Read default printer devmode
		/// </summary>
		public virtual byte[] GetDefaultDevMode(string printerName) {
			// Sizing call with a null buffer. The native result is the byte count to allocate.
			int resInt = GdiFunctions.GetDefaultDevMode(printerName, null, 0);
			if (resInt <= 0) {
				throw new InvalidOperationException("Cannot obtain default devmode");
			}
			byte[] result = new byte[resInt];
			// The second call fills the buffer. A negative result throws, just as a non-positive
			// size did.
			if (GdiFunctions.GetDefaultDevMode(printerName, result, result.Length) < 0) {
				throw new InvalidOperationException("Cannot obtain default devmode");
			}

			return result;
		}
	}

	[Serializable]
	public class PrinterInfo {
		public const char DelimiterChar = ':';

		public string PrinterName { get; set; }

		public byte[] DevMode { get; set; }

		/// <summary>
		/// Gets DEVMODE wrapper
		/// </summary>
		public Devmode DevModeW => DevMode == null ? null : new Devmode() { Data = DevMode };

		public BrilaRix.Model.Margins Offsets { get; set; }

		public bool PrintAsImage { get; set; }

		/// <summary>
		/// Only this constructor sets Offsets to zero. The other constructors leave Offsets null
		/// unless the caller assigns it.
		/// </summary>
		public PrinterInfo() {
			Offsets = new BrilaRix.Model.Margins { Top = 0, Left = 0, Right = 0, Bottom = 0 };

		}

		/// <summary>
		/// Binary-serializes the whole object and Base64-encodes it. The string constructor below
		/// reads that form back.
		/// </summary>
		public override string ToString() {
			using (MemoryStream ms = new MemoryStream()) {
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(ms, this);
				ms.Flush();
				return Convert.ToBase64String( ms.ToArray() );
			}
		}

		/// <summary>
		/// Initialize from string from ToString
		/// </summary>
		public PrinterInfo(string value) {
			using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(value))) {
				// The binder limits which types the stream may name. Unexpected types make
				// Deserialize throw SerializationException.
				BinaryFormatter formatter = new BinaryFormatter { Binder = new PrinterInfoBinder() };
				PrinterInfo pi = (PrinterInfo)formatter.Deserialize(ms);
				Init( pi );
			}
		}

		private sealed class PrinterInfoBinder : SerializationBinder {
			public override Type BindToType(string assemblyName, string typeName) {
				string simpleName = new AssemblyName(assemblyName).Name;
				// The assembly must be the one holding string, PrinterInfo or Margins. Any other
				// assembly is refused before the type is even resolved.
				if (simpleName != typeof(string).Assembly.GetName().Name &&
				    simpleName != typeof(PrinterInfo).Assembly.GetName().Name &&
				    simpleName != typeof(BrilaRix.Model.Margins).Assembly.GetName().Name) {
					throw new SerializationException("Unexpected type in printer info: " + typeName);
				}
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				// An unresolved type is refused, and so is one outside the allowed set.
				if (type == null || !IsAllowed(type)) {
					throw new SerializationException("Unexpected type in printer info: " + typeName);
				}
				return type;
			}

			private static bool IsAllowed(Type type) {
				// Arrays are judged by their element type. For example, byte[] passes because byte
				// is primitive.
				if (type.IsArray) {
					return IsAllowed(type.GetElementType());
				}
				return type.IsPrimitive || type.IsEnum || type == typeof(string) ||
				       type == typeof(PrinterInfo) ||
				       type.Assembly == typeof(BrilaRix.Model.Margins).Assembly;
			}
		}

		/// <summary>
		/// Copies fields from the deserialized object. The DevMode array and Offsets object are
		/// taken over, not duplicated.
		/// </summary>
		protected void Init(PrinterInfo printerInfo) {
			PrinterName = printerInfo.PrinterName;
			DevMode = printerInfo.DevMode;
			Offsets = printerInfo.Offsets;
			PrintAsImage = printerInfo.PrintAsImage;
		}

		public PrinterInfo(string printerName, PrintTicket printTicket) {
			PrinterName = printerName;
			// The converter is bound to the printer name, so the printer must exist for the
			// conversion to succeed.
			using (var c = CreatePrintTicketConverter()) {
				byte[] tmp = c.ConvertPrintTicketToDevMode(printTicket,  BaseDevModeType.UserDefault );
				// Keeps a separate copy of the converted bytes.
				DevMode = new byte[ tmp.Length ];
				Array.Copy( tmp , DevMode , tmp.Length);
			}
		}

		public PrinterInfo(string printerName, byte[] devMode) {
			PrinterName = printerName;
			DevMode = devMode;
		}

		/// <summary>
		/// Converts the DEVMODE on every read, so changing the returned ticket does not change
		/// DevMode.
		/// </summary>
		public PrintTicket PrintTicket {
			get {
				using( var c = CreatePrintTicketConverter()) {
					return c.ConvertDevModeToPrintTicket(DevMode);
				}
			}
		}

		/// <summary>
		/// Resolves through the shared PrinterUtil on every read. It is null when no queue has this
		/// name.
		/// </summary>
		public PrintQueue PrintQueue => PrinterUtil.GetInstance().GetPrintQueueByPrinterName(PrinterName);

		protected PrintTicketConverter CreatePrintTicketConverter() {
			return new PrintTicketConverter(PrinterName, PrintTicketConverter.MaxPrintSchemaVersion);
		}
	}
}
