/*
 * Moves label formats, printer types and media types between the database and Excel workbooks.
 * WriteExcelFile queries all three entity kinds through one long-lived NHibernate session and
 * writes one worksheet per kind: headers go in row 0 and one entity goes in each following row.
 * ReadExcelFile reads such a workbook back and turns each sheet row into an entity paired with its
 * state text. It applies them to the same session inside one transaction and commits only if
 * ValidationErrors is still empty. Helpers that reject input add a localized message to
 * ValidationErrors, and most then throw, so callers read that set after a failed import.
 * GetFileKeyValuekMap reuses the same column and cell helpers to read a two-column sheet into
 * key/value pairs.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using BrilaRix.Model;
using BrilaRix.Properties;
using Messages = BrilaRix.Resources.Localization.Messages.Resources;
using BrilaRix.Runtime.Utils;
using DbSessionProvider = BrilaRix.CommonUtils.DbSessionProvider;
using Size = BrilaRix.Model.Size;
using Font = BrilaRix.Model.Font;
using Excel;
using FluentNHibernate.Conventions;
using NHibernate;
using NHibernate.Linq;
using Simplexcel;
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

namespace BrilaRix.CommonUtils
{
    /// <summary>
    /// Used as a single shared object: the constructor is private and Instance() hands out the
    /// object built in the static field. The DB session, the font helper and ValidationErrors are
    /// therefore shared by every caller and every call.
    /// </summary>
    public class XlsExportUtil
    {
    	/// <summary>
    	/// Static instance of XlsExportUtil
    	/// </summary>
    	protected static XlsExportUtil _instance = new XlsExportUtil();

    	/// <summary>
    	/// FontUtil instance.
    	/// </summary>
    	private FontUtil fontUtil = FontUtil.Instance();

        /// <summary>
        /// DB session.
        /// </summary>
    	private readonly ISession Session = DbSessionProvider.Instance.OpenSession();

        /// <summary>
        /// Get Instance of XlsExportUtil
        /// </summary>
        /// <returns></returns>
        public static XlsExportUtil Instance()
        {
            // Always returns the same object, so the errors from one import stay visible until the
            // next call to ReadExcelFile or GetFileKeyValuekMap clears them.
            return _instance;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        private XlsExportUtil()
        {
        	// A SortedSet keeps messages unique and sorted, so a message raised the same way for
        	// several rows is reported once.
        	ValidationErrors = new SortedSet<string>();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
    	~XlsExportUtil()
    	{
    		// The session opened at construction is released only here, when the runtime finalizes
    		// the shared instance.
    		if (Session != null)
    		{
    			Session.Dispose();
    		}
    	}

        /// <summary>
        /// Set of validation error messages.
        /// </summary>
        /// <value>
        /// Set of validation error messages.
        /// </value>
        public SortedSet<string> ValidationErrors { get; set; }

		/// <summary>
		/// Reads all necessary formats, printer types, media types and writes them into given excel file.
		/// </summary>
		/// <param name="path">
		/// Excel file to be written.
		/// </param>
		public void WriteExcelFile(string path)
		{
			// Sheets are written in the order Formats, PrinterTypes, MediaTypes. Their names are
			// the ones FindSpreadsheet looks for in ReadExcelFile, so an exported file has the
			// sheets an import needs. Each query loads every row of its entity through the shared
			// session.
			var excelFile = new Workbook();
			excelFile.Add(BuildFormatWorkSheet(Session.Query<Format>().ToList()));
			excelFile.Add(BuildPrinterTypeWorkSheet(Session.Query<PrinterType>().ToList()));
			excelFile.Add(BuildMediaTypeWorkSheet(Session.Query<MediaType>().ToList()));
			// Save writes the workbook to the given path. File or library errors reach the caller
			// directly, and ValidationErrors is not used on this path.
			excelFile.Save(path);
		}

    	/// <summary>
    	/// Reads all necessary formats and writes them into Format spreadsheet.
    	/// </summary>
    	/// <param name="formats">
    	/// List of formats to be written.
    	/// </param>
    	/// <returns>
    	/// Format spreadsheet with its content.
    	/// </returns>
		protected Worksheet BuildFormatWorkSheet(List<Format> formats)
		{
			// Headers go in row 0 and data starts at row 1, the layout FindColumn and the Load
			// methods expect. Import matches columns by the header text in row 0, so column order
			// does not matter there. Here, though, each header and its value must be written at
			// the same col index.
			var spreadsheet = new Worksheet("Formats");
			// set spreadsheet header values
			int col = 0;
			// col is advanced after each header. The last header uses col without ++, so it ends
			// on the last column index, the same one the last value of each data row uses.
			spreadsheet.Cells[0, col++] = "State";
			spreadsheet.Cells[0, col++] = "Name";
			spreadsheet.Cells[0, col++] = "PartName";
			spreadsheet.Cells[0, col++] = "Version";
			spreadsheet.Cells[0, col++] = "CreatedBy";
			spreadsheet.Cells[0, col++] = "Description";
			spreadsheet.Cells[0, col++] = "PrinterType";
			spreadsheet.Cells[0, col++] = "MediaType";
			spreadsheet.Cells[0, col++] = "Page_Layout_Columns";
			spreadsheet.Cells[0, col++] = "Page_Layout_Rows";
			spreadsheet.Cells[0, col++] = "Page_Margins_Top";
			spreadsheet.Cells[0, col++] = "Page_Margins_Bottom";
			spreadsheet.Cells[0, col++] = "Page_Margins_Left";
			spreadsheet.Cells[0, col++] = "Page_Margins_Right";
			spreadsheet.Cells[0, col++] = "Page_Size_Height";
			spreadsheet.Cells[0, col++] = "Page_Size_Width";
			spreadsheet.Cells[0, col++] = "Page_Offset_X";
			spreadsheet.Cells[0, col++] = "Page_Offset_Y";
			spreadsheet.Cells[0, col++] = "Label_Height";
			spreadsheet.Cells[0, col++] = "Label_Width";
			spreadsheet.Cells[0, col++] = "Label_Margins_Top";
			spreadsheet.Cells[0, col++] = "Label_Margins_Bottom";
			spreadsheet.Cells[0, col++] = "Label_Margins_Left";
			spreadsheet.Cells[0, col++] = "Label_Margins_Right";
			spreadsheet.Cells[0, col++] = "Repeat_Height";
			spreadsheet.Cells[0, col++] = "Repeat_Width";
			spreadsheet.Cells[0, col++] = "Corner_Height";
			spreadsheet.Cells[0, col++] = "Corner_Width";
			spreadsheet.Cells[0, col++] = "HeightToContentFit";
			spreadsheet.Cells[0, col++] = "Unit";
			spreadsheet.Cells[0, col++] = "CutType";
			spreadsheet.Cells[0, col++] = "Font_Background";
			spreadsheet.Cells[0, col++] = "Font_Bold";
			spreadsheet.Cells[0, col++] = "Font_Color";
			spreadsheet.Cells[0, col++] = "Font_Italics";
			spreadsheet.Cells[0, col++] = "Font_Name";
			spreadsheet.Cells[0, col++] = "Font_Size";
			spreadsheet.Cells[0, col++] = "Font_Underline";
			spreadsheet.Cells[0, col++] = "Font_Uppercase";
			spreadsheet.Cells[0, col++] = "Decoration_LabelColor";
			spreadsheet.Cells[0, col++] = "Decoration_PaperColor";
			spreadsheet.Cells[0, col++] = "Decoration_WrapMode";
			spreadsheet.Cells[0, col++] = "Decoration_AutosizeContent";
			spreadsheet.Cells[0, col++] = "Decoration_LabelBorder";
			spreadsheet.Cells[0, col++] = "Decoration_Flag";
			spreadsheet.Cells[0, col++] = "Protect";
			spreadsheet.Cells[0, col++] = "Password";
			spreadsheet.Cells[0, col++] = "Gap";
			spreadsheet.Cells[0, col++] = "System";
			spreadsheet.Cells[0, col++] = "DynamicHeight";
			spreadsheet.Cells[0, col++] = "TextOrientation";
			spreadsheet.Cells[0, col++] = "RotationAngle";
			spreadsheet.Cells[0, col++] = "WaterMark";
			spreadsheet.Cells[0, col++] = "WaterMarkImgName";
			spreadsheet.Cells[0, col++] = "Template";
			spreadsheet.Cells[0, col++] = "TemplatePassword";
			spreadsheet.Cells[0, col++] = "OriginalFormatName";
			spreadsheet.Cells[0, col++] = "SerializedDocument";
			spreadsheet.Cells[0, col++] = "TemplateLabel";
			spreadsheet.Cells[0, col++] = "WireMode";
			spreadsheet.Cells[0, col++] = "IsModified";
			spreadsheet.Cells[0, col++] = "TwoSidedPreferences_InvertedPrint";
			spreadsheet.Cells[0, col++] = "TwoSidedPreferences_PrintOrderDisplay";
			spreadsheet.Cells[0, col++] = "TwoSidedPreferences_SameContentPrint";
			spreadsheet.Cells[0, col++] = "TwoSidedPreferences_TwoSidedPrint";
			spreadsheet.Cells[0, col] = "TwoSidedPreferences_IsNew";
			// set spreadsheet row values
			int row = 1;
			// row is advanced only for written rows, so skipped formats leave no empty lines in
			// the sheet.
			foreach (var format in formats)
			{
				// Null entries and template formats are not exported. LoadFormats likewise drops
				// rows whose Template cell is true.
				if (format == null || format.Template)
				{
					continue;
				}
				col = 0;
				// Every exported format is marked Update. UpdateFormats neither deletes nor saves
				// Update rows, so reimporting an untouched export leaves formats as stored. A row
				// replaces the stored format only when its State cell is changed, for example to
				// New, or cleared, which LoadFormats reads with None as the fallback.
				spreadsheet.Cells[row, col++] = XlsExportState.Update.ToString();
				spreadsheet.Cells[row, col++] = format.Name;
				spreadsheet.Cells[row, col++] = format.PartName;
				spreadsheet.Cells[row, col++] = format.Version;
				spreadsheet.Cells[row, col++] = format.CreatedBy;
				spreadsheet.Cells[row, col++] = format.Description;
				// Related types are exported by name only. LoadFormats resolves each name back
				// through GetPrinterType and GetMediaType, ignoring case.
				spreadsheet.Cells[row, col++] = format.PrinterType != null ? format.PrinterType.Name : String.Empty;
				spreadsheet.Cells[row, col++] = format.MediaType != null ? format.MediaType.Name : String.Empty;
				// Missing nested parts are written as 0, false or empty text rather than left
				// blank, so every row has a value in every column.
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page.Layout != null ? format.Page.Layout.Columns : 0;
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page.Layout != null ? format.Page.Layout.Rows : 0;
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page.Margins != null ? format.Page.Margins.Top : 0;
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page.Margins != null ? format.Page.Margins.Bottom : 0;
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page.Margins != null ? format.Page.Margins.Left : 0;
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page.Margins != null ? format.Page.Margins.Right : 0;
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page.Size != null ? format.Page.Size.Height : 0;
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page.Size != null ? format.Page.Size.Width : 0;
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page != null ? format.Page.OffsetX : 0;
				spreadsheet.Cells[row, col++] = format.Page != null && format.Page != null ? format.Page.OffsetY : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.Label != null ? format.Dimensions.Label.Height : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.Label != null ? format.Dimensions.Label.Width : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.LabelMargins != null ? format.Dimensions.LabelMargins.Top : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.LabelMargins != null ? format.Dimensions.LabelMargins.Bottom : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.LabelMargins != null ? format.Dimensions.LabelMargins.Left : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.LabelMargins != null ? format.Dimensions.LabelMargins.Right : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.Repeat != null ? format.Dimensions.Repeat.Height : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.Repeat != null ? format.Dimensions.Repeat.Width : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.Corner != null ? format.Dimensions.Corner.Height : 0;
				spreadsheet.Cells[row, col++] = format.Dimensions != null && format.Dimensions.Corner != null ? format.Dimensions.Corner.Width : 0;
				// Booleans and enums are written as their ToString text, which GetValue and the
				// enum parsers read back on import.
				spreadsheet.Cells[row, col++] = format.Dimensions != null ? format.Dimensions.HeightToContentFit.ToString() : false.ToString();
				spreadsheet.Cells[row, col++] = format.Unit.ToString();
				spreadsheet.Cells[row, col++] = format.CutType.ToString();
				// Colors are stored as ints and written as #AARRGGBB text through IntToHex. A
				// missing font gives IntToHex(0), i.e. #00000000.
				spreadsheet.Cells[row, col++] = IntToHex(format.Decoration != null && format.Decoration.Font != null ? format.Decoration.Font.Background : 0);
				spreadsheet.Cells[row, col++] = format.Decoration != null && format.Decoration.Font != null ? format.Decoration.Font.Bold.ToString() : false.ToString();
				spreadsheet.Cells[row, col++] = IntToHex(format.Decoration != null && format.Decoration.Font != null ? format.Decoration.Font.Color : 0);
				spreadsheet.Cells[row, col++] = format.Decoration != null && format.Decoration.Font != null ? format.Decoration.Font.Italics.ToString() : false.ToString();
				spreadsheet.Cells[row, col++] = format.Decoration != null && format.Decoration.Font != null ? format.Decoration.Font.Name : String.Empty;
				spreadsheet.Cells[row, col++] = format.Decoration != null && format.Decoration.Font != null ? format.Decoration.Font.Size : 0;
				spreadsheet.Cells[row, col++] = format.Decoration != null && format.Decoration.Font != null ? format.Decoration.Font.Underline.ToString() : false.ToString();
				spreadsheet.Cells[row, col++] = format.Decoration != null && format.Decoration.Font != null ? format.Decoration.Font.Uppercase.ToString() : false.ToString();
				spreadsheet.Cells[row, col++] = IntToHex(format.Decoration != null ? format.Decoration.LabelColor : 0);
				spreadsheet.Cells[row, col++] = IntToHex(format.Decoration != null ? format.Decoration.PaperColor : 0);
				spreadsheet.Cells[row, col++] = format.Decoration != null ? format.Decoration.WrapMode.ToString() : String.Empty;
				spreadsheet.Cells[row, col++] = format.Decoration != null ? format.Decoration.AutosizeContent.ToString() : false.ToString();
				spreadsheet.Cells[row, col++] = format.Decoration != null ? format.Decoration.LabelBorder.ToString() : false.ToString();
				// Flag is nullable. A null flag is written as empty text, which GetFlag turns back
				// into null.
				spreadsheet.Cells[row, col++] = format.Decoration != null && format.Decoration.Flag != null ? format.Decoration.Flag.ToString() : String.Empty;
				spreadsheet.Cells[row, col++] = format.Protect.ToString();
				spreadsheet.Cells[row, col++] = format.Password;
				spreadsheet.Cells[row, col++] = format.Gap;
				spreadsheet.Cells[row, col++] = format.System.ToString();
				spreadsheet.Cells[row, col++] = format.DynamicHeight.ToString();
				spreadsheet.Cells[row, col++] = format.TextOrientation;
				spreadsheet.Cells[row, col++] = format.RotationAngle;
				// The WaterMark column is always written empty, and LoadFormats reads no WaterMark
				// column.
				spreadsheet.Cells[row, col++] = String.Empty;
				spreadsheet.Cells[row, col++] = format.WaterMarkImgName;
				spreadsheet.Cells[row, col++] = format.Template.ToString();
				spreadsheet.Cells[row, col++] = format.TemplatePassword;
				spreadsheet.Cells[row, col++] = format.OriginalFormatName;
				// SerializedDocument and TemplateLabel are also written empty and are not read
				// back on import.
				spreadsheet.Cells[row, col++] = String.Empty;
				spreadsheet.Cells[row, col++] = String.Empty;
				spreadsheet.Cells[row, col++] = format.WireMode.ToString();
				spreadsheet.Cells[row, col++] = format.IsModified.ToString();
				spreadsheet.Cells[row, col++] = format.TwoSidedPreferences != null ? format.TwoSidedPreferences.InvertedPrint.ToString() : false.ToString();
				spreadsheet.Cells[row, col++] = format.TwoSidedPreferences != null ? format.TwoSidedPreferences.PrintOrderDisplay.ToString() : false.ToString();
				spreadsheet.Cells[row, col++] = format.TwoSidedPreferences != null ? format.TwoSidedPreferences.SameContentPrint.ToString() : false.ToString();
				spreadsheet.Cells[row, col++] = format.TwoSidedPreferences != null ? format.TwoSidedPreferences.TwoSidedPrint.ToString() : false.ToString();
				// The last value again uses col without ++, mirroring the header row.
				spreadsheet.Cells[row, col] = format.TwoSidedPreferences != null ? format.TwoSidedPreferences.IsNew.ToString() : false.ToString();
				row++;
			}
			return spreadsheet;
		}

		/// <summary>
		/// Convert a given int value into hex format.
		/// </summary>
		/// <param name="value">Int value.</param>
		/// <returns>String value in hex.</returns>
		protected String IntToHex(int value)
		{
			// BitConverter returns the int's bytes in machine order. On little-endian hardware
			// bytes[0] is the lowest byte, so bytes[3] becomes alpha and bytes[0] blue. Example:
			// 0x80FF0000 gives bytes {00, 00, FF, 80}, so alpha is 0x80 and red is 0xFF, and the
			// result is #80FF0000.
			var bytes = BitConverter.GetBytes(value);
			var color = Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
			// X2 pads each component to two upper-case hex digits, so the result is always #
			// followed by eight digits.
			return String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
		}

		/// <summary>
		/// Convert a given hex value into int.
		/// </summary>
		/// <param name="value">Hex value.</param>
		/// <returns>Int color value.</returns>
		protected int HexToInt(string value)
		{
			try
			{
				// FromHtml parses the cell text. Text it cannot parse throws, and that case is
				// reported in the catch below.
				var color = ColorTranslator.FromHtml(value);
				// The components are packed in the reverse of IntToHex's unpacking, with B in the
				// lowest byte and A in the highest. On little-endian hardware this rebuilds the
				// ARGB layout of the stored int.
				var result = BitConverter.ToInt32(new byte[]
				{
					color.B, color.G, color.R, color.A
				}, 0);
				return result;
			}
			catch (Exception e)
			{
				// The offending text is recorded before rethrowing, so ReadExcelFile's outer catch
				// keeps this specific message instead of adding its generic one.
				ValidationErrors.Add(String.Format(Messages.InvalidColor, value));
				throw e;
			}
		}

		/// <summary>
		/// Reads all necessary media types and writes them into MediaType spreadsheet.
		/// </summary>
		/// <param name="mediaTypes">
		/// List of media types to be written.
		/// </param>
		/// <returns>
		/// MediaType spreadsheet with its content.
		/// </returns>
		protected Worksheet BuildMediaTypeWorkSheet(List<MediaType> mediaTypes)
		{
			// Columns use fixed indexes. The State cell of each row is written empty, and
			// UpdateMediaType and DeleteMediaType skip rows with empty state, so a reimported
			// media type sheet changes nothing until a state is typed in.
			var spreadsheet = new Worksheet("MediaTypes");
			// set spreadsheet header values
			spreadsheet.Cells[0, 0] = "State";
			spreadsheet.Cells[0, 1] = "Name";
			spreadsheet.Cells[0, 2] = "IconName";
			spreadsheet.Cells[0, 3] = "System";
			// set spreadsheet row values
			int row = 1;
			foreach (var mediaType in mediaTypes)
			{
				spreadsheet.Cells[row, 0] = String.Empty;
				spreadsheet.Cells[row, 1] = mediaType.Name;
				spreadsheet.Cells[row, 2] = mediaType.IconName;
				spreadsheet.Cells[row, 3] = mediaType.System.ToString();
				row++;
			}
			return spreadsheet;

		}

		/// <summary>
		/// Reads all necessary printer types and writes them into PrinterType spreadsheet.
		/// </summary>
		/// <param name="printerTypes">
		/// List of printer types to be written.
		/// </param>
		/// <returns>
		/// PrinterType spreadsheet with its content.
		/// </returns>
		protected Worksheet BuildPrinterTypeWorkSheet(List<PrinterType> printerTypes)
		{
			// As with media types, each row is written with an empty State, which
			// UpdatePrinterType and DeletePrinterType ignore. Page sizes are read straight from
			// MaxPageSize and MinPageSize.
			var spreadsheet = new Worksheet("PrinterTypes");
			// set spreadsheet header values
			spreadsheet.Cells[0, 0] = "State";
			spreadsheet.Cells[0, 1] = "Name";
			spreadsheet.Cells[0, 2] = "MaxPageSize_Height";
			spreadsheet.Cells[0, 3] = "MaxPageSize_Width";
			spreadsheet.Cells[0, 4] = "MinPageSize_Height";
			spreadsheet.Cells[0, 5] = "MinPageSize_Width";
			spreadsheet.Cells[0, 6] = "System";
			spreadsheet.Cells[0, 7] = "ContinuousPrint";
			spreadsheet.Cells[0, 8] = "TwoSidedPrint";
			spreadsheet.Cells[0, 9] = "IconName";
			// set spreadsheet row values
			int row = 1;
			foreach (var printerType in printerTypes)
			{
				spreadsheet.Cells[row, 0] = String.Empty;
				spreadsheet.Cells[row, 1] = printerType.Name;
				spreadsheet.Cells[row, 2] = printerType.MaxPageSize.Height;
				spreadsheet.Cells[row, 3] = printerType.MaxPageSize.Width;
				spreadsheet.Cells[row, 4] = printerType.MinPageSize.Height;
				spreadsheet.Cells[row, 5] = printerType.MinPageSize.Width;
				spreadsheet.Cells[row, 6] = printerType.System.ToString();
				spreadsheet.Cells[row, 7] = printerType.ContinuousPrint.ToString();
				spreadsheet.Cells[row, 8] = printerType.TwoSidedPrint.ToString();
				spreadsheet.Cells[row, 9] = printerType.IconName;
				row++;
			}
			return spreadsheet;
		}

        /// <summary>
        /// Reads all Excel files provided and update information in the DB.
        /// </summary>
        /// <param name="fileName">
        /// Excel file name to be read.
        /// </param>
        public void ReadExcelFile(string fileName, IMessageBoxService messageBoxService)
        {
        	try
        	{
        		// Messages from a previous run are dropped first. From here on ValidationErrors
        		// holds only this import's messages and is the caller's way to learn why the
        		// import failed.
        		ValidationErrors.Clear();

				FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read);
				// Only the OpenXML (xlsx) reader is used here. AsDataSet returns one DataTable per
				// sheet, named after the sheet, with the header texts as ordinary cells in row 0.
				IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
				DataTableCollection dataTables = excelReader.AsDataSet().Tables;
				excelReader.Close();

				// A workbook without sheets is accepted without changes and without error.
				if (dataTables.Count > 0)
				{
					using (var transaction = Session.BeginTransaction())
					{
						try
						{
							// Order matters. Types are loaded and written first. Formats are then
							// resolved against the types as they stand after those writes. Type
							// deletions run last, so their reference check sees the formats as
							// they stand after replacement.
							var printerTypes = LoadPrinterTypes(FindSpreadsheet(dataTables, "PrinterTypes"));
							var mediaTypes = LoadMediaTypes(FindSpreadsheet(dataTables, "MediaTypes"));
							UpdatePrinterType(printerTypes);
							UpdateMediaType(mediaTypes);
							// The printer and media type lists are queried only now, after
							// UpdatePrinterType and UpdateMediaType have run. They are the lists
							// that GetPrinterType and GetMediaType search by name.
							var formats = LoadFormats(FindSpreadsheet(dataTables, "Formats"), Session.Query<PrinterType>().ToList(), Session.Query<MediaType>().ToList());
							// This may show a dialog, and may change font names in the loaded
							// formats or remove formats from the list before anything is written.
							CheckFormatsFont(formats, messageBoxService);
							UpdateFormats(formats);
							DeleteMediaType(mediaTypes);
							DeletePrinterType(printerTypes);
						}
						catch (Exception e)
						{
							// Any exception from loading or writing, including those thrown right
							// after a validation message is added, undoes the whole transaction
							// and is rethrown to the outer catch.
							transaction.Rollback();
							// Clear detaches every entity from the shared session, so objects
							// touched by the rolled-back work do not stay in it for the next call.
							Session.Clear();
							throw e;
						}

						// The Delete methods record reference conflicts without throwing. Any such
						// message still makes the whole import roll back here, and the empty
						// exception is handled by the outer catch.
						if (ValidationErrors.IsEmpty())
						{
							transaction.Commit();
						}
						else
						{
							transaction.Rollback();
							Session.Clear();
							throw new Exception();
						}
					}
				}

			}
        	catch (Exception e)
        	{
        		// The generic message is added only when nothing more specific was recorded. A
        		// file that fails to open, or a failure without its own message, therefore still
        		// leaves the caller one entry to show.
        		if (ValidationErrors.IsEmpty())
        		{
        			ValidationErrors.Add(String.Format(Messages.FileCannotBeOpened, fileName));
        		}
        		throw e;
        	}
        }

		/// <summary>
		/// Ask the user whether the formats with unsupported fonts should be updated or not. 
		/// </summary>
		/// <param name="formats">Loaded formats from the file.</param>
		/// <param name="messageBoxService">Message box service to display the message box.</param>
		private void CheckFormatsFont(List<KeyValuePair<XlsExportState, Format>> formats, IMessageBoxService messageBoxService)
		{
			// Only formats that UpdateFormats will save, those with state None or New, are
			// checked. Update and Delete rows are never written, so their fonts do not matter.
			// LoadFormats always creates Decoration and Font, so the name can be read directly.
			var wrongFontFormats = formats.Where(f => f.Key == XlsExportState.None || f.Key == XlsExportState.New)
					.Where(f => !fontUtil.IsAvailable(f.Value.Decoration.Font.Name)).ToList();
			if (!wrongFontFormats.IsEmpty())
			{
				// The dialog lists each unsupported font name once.
				string fonts = PrepareUnsupportedFonts(wrongFontFormats);
				// Ask the user to stop the update of the formats with not supported fonts.
				if (messageBoxService.Show(String.Format(Messages.UnsupportedFontType, fonts), "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					// Continue with the update of the formats with not supported fonts. Set a default font instead of that.
					wrongFontFormats.ForEach(f =>
					{
						// Answering Yes keeps the formats and swaps each unavailable font name for
						// DefaultFontName from the settings.
						if (f.Value.Decoration != null && f.Value.Decoration.Font != null)
						{
							var fontName = f.Value.Decoration.Font.Name;
							if (!fontUtil.IsAvailable(fontName))
							{
								f.Value.Decoration.Font.Name = Properties.Settings.Default.DefaultFontName;
							}
						}
					});
					// Returning here skips the removal below, so every checked format is still
					// written.
					return;
				}
				// A formats with not supported fonts should be excluded from the update. 
				wrongFontFormats.ForEach(f => formats.Remove(f));
				messageBoxService.Show(Messages.ExcludeFormatForUpdate, "", MessageBoxButton.OK);
			}
			
		}

		/// <summary>
		/// Convert formats into a string that can be used to display a message box.
		/// </summary>
		/// <param name="wrongFontFormats">Formats list.</param>
		/// <returns>String with formats.</returns>
		private string PrepareUnsupportedFonts(List<KeyValuePair<XlsExportState, Format>> wrongFontFormats)
		{
			// HashSet.Add returns false for a name already seen, so the Where keeps only the first
			// format for each font name. Each kept name is appended with " ,", and the final comma
			// is then cut. Example: Arial, Arial, Tahoma gives "Arial ,Tahoma ," and then "Arial
			// ,Tahoma ".
			var fonts = new HashSet<String>();
			string result = wrongFontFormats.Where(f => fonts.Add(f.Value.Decoration.Font.Name)).
				Aggregate("", (c, f) => c + f.Value.Decoration.Font.Name + " ,");
			// An empty list gives an empty string, which is returned unchanged.
			if (!String.IsNullOrEmpty(result))
			{
				result = result.Substring(0, result.Length - 1);
			}
			return result;
		}


		/// <summary>
		/// Update or create media type.
		/// </summary>
		/// <param name="entitys">
		/// Key-value pair of Media Type state (Update, New, Delete, None) - Media Type entity.
		/// </param>
		protected void UpdateMediaType(List<KeyValuePair<string, MediaType>> entitys)
		{
			// Rows with null or empty state are dropped, and that includes every row as
			// BuildMediaTypeWorkSheet writes it.
			if (!entitys.IsEmpty())
			{
				// States are compared case-sensitively with the XlsExportState names. Only Update
				// and New are handled here. Delete is handled by DeleteMediaType after formats are
				// written, and any other text is ignored.
				entitys = entitys.Where(x => !String.IsNullOrEmpty(x.Key)).ToList();
				if (!entitys.IsEmpty())
				{
					//Update
					entitys.Where(x => x.Key.Equals(XlsExportState.Update.ToString())).ForEach(x =>
					{
						// Update matches an existing media type by exact name. The row takes over
						// that entity's Id, and Merge copies the row's values onto the persistent
						// entity. With no match, the row is saved as a new media type.
						var lastEntity = Session.Query<MediaType>().FirstOrDefault(m => m.Name.Equals(x.Value.Name));
						if (lastEntity != null)
						{
							x.Value.Id = lastEntity.Id;
							Session.Merge(x.Value);
						}
						else
						{
							Session.Save(x.Value);
						}
					});
					//New
					entitys.Where(x => x.Key.Equals(XlsExportState.New.ToString())).ForEach(x =>
					{
						// New inserts only when the name is not yet taken. A New row whose name
						// already exists is ignored without any message.
						if (Session.Query<MediaType>().FirstOrDefault(m => m.Name.Equals(x.Value.Name)) == null)
						{
							Session.Save(x.Value);
						}
					});
				}
			}
		}

		/// <summary>
		/// Update or create printer types.
		/// </summary>
		/// <param name="entitys">
		/// Key-value pair of the Printer Type state (Update, New, Delete, None) - Printer Type entity.
		/// </param>
		protected void UpdatePrinterType(List<KeyValuePair<string, PrinterType>> entitys)
		{
			if (!entitys.IsEmpty())
			{
				// Same rules as UpdateMediaType: blank states are dropped, only the exact texts
				// Update and New act here, and Delete is left to DeletePrinterType.
				entitys = entitys.Where(x => !String.IsNullOrEmpty(x.Key)).ToList();
				if (!entitys.IsEmpty())
				{
					//Update
					entitys.Where(x => x.Key.Equals(XlsExportState.Update.ToString())).ForEach(x =>
					{
						// Update adopts the Id of the printer type with the same exact name and
						// merges the row's values into it. Without a match, the row is inserted.
						var lastEntity = Session.Query<PrinterType>().FirstOrDefault(m => m.Name.Equals(x.Value.Name));
						if (lastEntity != null)
						{
							x.Value.Id = lastEntity.Id;
							Session.Merge(x.Value);
						}
						else
						{
							Session.Save(x.Value);
						}
					});
					//New
					entitys.Where(x => x.Key.Equals(XlsExportState.New.ToString())).ForEach(x =>
					{
						// New inserts only unused names. A duplicate name is ignored silently.
						if (Session.Query<PrinterType>().FirstOrDefault(m => m.Name.Equals(x.Value.Name)) == null)
						{
							Session.Save(x.Value);
						}
					});
				}
			}
		}

		/// <summary>
		/// Delete Printer Type with given name if it is identified as "Delete" in the import file.
		/// </summary>
		/// <param name="entitys">List of entities for the possible deletion.</param>
		protected void DeletePrinterType(List<KeyValuePair<string, PrinterType>> entitys)
		{
			if (!entitys.IsEmpty())
			{
				// Only rows whose state is exactly Delete are acted on. Blank and other states are
				// skipped.
				entitys = entitys.Where(x => !String.IsNullOrEmpty(x.Key)).ToList();
				if (!entitys.IsEmpty())
				{
					//Delete
					entitys.Where(x => x.Key.Equals(XlsExportState.Delete.ToString())).ForEach(x =>
					{
						// A Delete row whose name is not in the database is ignored.
						var lastEntity = Session.Query<PrinterType>().FirstOrDefault(m => m.Name.Equals(x.Value.Name));
						if (lastEntity != null)
						{
							// A printer type is kept while any format still refers to it by name.
							// The conflict is only recorded, and ReadExcelFile then rolls back the
							// whole import because ValidationErrors is no longer empty.
							var format = Session.Query<Format>().FirstOrDefault(f => f.PrinterType.Name.Equals(x.Value.Name));
							if (format == null)
							{
								Session.Delete(lastEntity);
							}
							else
							{
								ValidationErrors.Add(String.Format(Messages.PrinterTypeReferinceError, x.Value.Name, format.Name));
							}
						}
					});
				}
			}
		}

		/// <summary>
		/// Delete Media Type with a given name if it is identified as "Delete" in the import file. 
		/// </summary>
		/// <param name="entitys">List of entities for the possible deletion.</param>
		protected void DeleteMediaType(List<KeyValuePair<string, MediaType>> entitys)
		{
			if (!entitys.IsEmpty())
			{
				// Same filtering as DeletePrinterType: only rows whose state is exactly Delete
				// reach the lookup below.
				entitys = entitys.Where(x => !String.IsNullOrEmpty(x.Key)).ToList();
				if (!entitys.IsEmpty())
				{
					//Delete
					entitys.Where(x => x.Key.Equals(XlsExportState.Delete.ToString())).ForEach(x =>
					{
						// A Delete row whose name is not in the database is ignored.
						var lastEntity = Session.Query<MediaType>().FirstOrDefault(m => m.Name.Equals(x.Value.Name));
						if (lastEntity != null)
						{
							// A media type still referenced by a format is kept, and the recorded
							// message makes ReadExcelFile roll back the whole import.
							var format = Session.Query<Format>().FirstOrDefault(f => f.MediaType.Name.Equals(x.Value.Name));
							if (format == null)
							{
								Session.Delete(lastEntity);
							}
							else
							{
								ValidationErrors.Add(String.Format(Messages.MediaTypeReferinceError, x.Value.Name, format.Name));
							}
						}
					});
				}
			}
		}

        /// <summary>
        /// Update or create format in DB.
        /// </summary>
        /// <param name="entitys">
        /// Key-value pair of Format state (Update, New, Delete, None) - Format entity.
        /// </param>
        protected void UpdateFormats(List<KeyValuePair<XlsExportState, Format>> entitys)
		{

			//Update
			foreach (var format in entitys.Where(x => x.Key == XlsExportState.None || x.Key == XlsExportState.New || x.Key == XlsExportState.Delete)
				.Select(x => x.Value).ToList())
            {
                // A format is identified by its name together with its printer type name, so one
                // name can exist once per printer type. For None, New and Delete rows the stored
                // match is deleted. Update rows are skipped by both loops.
                var lastEntity = Session.Query<Format>().FirstOrDefault(p => p.Name.Equals(format.Name) && p.PrinterType.Name.Equals(format.PrinterType.Name));
                if (lastEntity != null)
                {
                    Session.Delete(lastEntity);
                }
            }

			// Flush sends the deletions to the database before the replacement formats are saved
			// below.
			Session.Flush();			

			//New
			foreach (var format in entitys.Where(x => x.Key == XlsExportState.None || x.Key == XlsExportState.New).Select(x => x.Value).ToList())
            {
                // None and New rows are saved as new entities, so together with the deletion above
                // they replace any stored format with the same name and printer type. Delete rows
                // are only deleted.
                Session.Save(format);
            }
        }

        /// <summary>
        /// Find spreadsheet in excel file.
        /// </summary>
        /// <param name="dataTables">Spreadsheets of the excel file.</param>
        /// <param name="name">Spreadsheet name.</param>
        /// <returns>Spreadsheet if it exists, an exception is thrown otherwise.</returns>
        protected DataTable FindSpreadsheet(DataTableCollection dataTables, string name)
		{
			// The loop returns on its first pass, so the result is the first sheet whose name
			// equals name exactly, case included.
			foreach (DataTable dataTable in dataTables.Cast<DataTable>().Where(d => name.Equals(d.TableName)).Select(d => d))
			{
				return dataTable;
			}
			
			// With no match, the message is recorded and thrown, which rolls back ReadExcelFile's
			// transaction.
			var result =  String.Format(Messages.SpreadsheetNotFound, name);
			ValidationErrors.Add(result);
			throw new Exception(result);

		}

        /// <summary>
        /// Load formats from excel file into Formats collection.
        /// </summary>
        /// <param name="dataTable">Format spreadsheet.</param>
        /// <param name="printerTypes">List of loaded printers.</param>
        /// <param name="mediaTypes">List of loaded media types.</param>
        /// <returns>Formats and its status list.</returns>
        protected List<KeyValuePair<XlsExportState, Format>> LoadFormats(DataTable dataTable, List<PrinterType> printerTypes, List<MediaType> mediaTypes)
		{
			// Row 0 holds the headers, so data starts at row 1. FindColumn is called again for
			// every cell, scans the header row each time, and throws if a header is missing.
			var formats = new List<KeyValuePair<XlsExportState, Format>>();
			for (int row = 1; row < dataTable.Rows.Count; row++)
			{
				DataRow rowData = dataTable.Rows[row];
				// The row's Name cell is read first only so that the later reads can name this
				// entity in their error messages.
				string relatedEntity = GetValue<String>(rowData, FindColumn(dataTable, "Name"), "MediaType", "Name", "");
				// A null State cell becomes empty text before ToEnum, which is given None as the
				// fallback state.
				var state = (GetValue<String>(rowData, FindColumn(dataTable, "State"), "Formats", "State", relatedEntity) ?? "").ToEnum(XlsExportState.None);
				// GetMediaType and GetPrinterType throw when a name matches no loaded type, and
				// HexToInt throws on unparseable color text. Any of these ends the whole import.
				var format = new Format
				{
					Name = GetValue<String>(rowData, FindColumn(dataTable, "Name"), "Formats", "Name", relatedEntity),
					PartName = GetValue<String>(rowData, FindColumn(dataTable, "PartName"), "Formats", "PartName", relatedEntity),
					Version = GetValue<int>(rowData, FindColumn(dataTable, "Version"), "Formats", "Version", relatedEntity),
					CreatedBy = GetValue<String>(rowData, FindColumn(dataTable, "CreatedBy"), "Formats", "CreatedBy", relatedEntity),
					Description = GetValue<String>(rowData, FindColumn(dataTable, "Description"), "Formats", "Description", relatedEntity),
					MediaType = GetMediaType(mediaTypes, GetValue<String>(rowData, FindColumn(dataTable, "MediaType"), "Formats", "MediaType", relatedEntity)),
					PrinterType = GetPrinterType(printerTypes, GetValue<String>(rowData, FindColumn(dataTable, "PrinterType"), "Formats", "PrinterType", relatedEntity)),
					Page = new Page
					{
						Layout = new Layout
						{
							Columns = GetValue<int>(rowData, FindColumn(dataTable, "Page_Layout_Columns"), "Formats", "Page_Layout_Columns", relatedEntity),
							Rows = GetValue<int>(rowData, FindColumn(dataTable, "Page_Layout_Rows"), "Formats", "Page_Layout_Rows", relatedEntity),
						},
						Margins = new Margins
						{
							Top = GetValue<float>(rowData, FindColumn(dataTable, "Page_Margins_Top"), "Formats", "Page_Margins_Top", relatedEntity),
							Bottom = GetValue<float>(rowData, FindColumn(dataTable, "Page_Margins_Bottom"), "Formats", "Page_Margins_Bottom", relatedEntity),
							Left = GetValue<float>(rowData, FindColumn(dataTable, "Page_Margins_Left"), "Formats", "Page_Margins_Left", relatedEntity),
							Right = GetValue<float>(rowData, FindColumn(dataTable, "Page_Margins_Right"), "Formats", "Page_Margins_Right", relatedEntity)
						},
						Size = new Size
						{
							Height = GetValue<float>(rowData, FindColumn(dataTable, "Page_Size_Height"), "Formats", "Page_Size_Height", relatedEntity),
							Width = GetValue<float>(rowData, FindColumn(dataTable, "Page_Size_Width"), "Formats", "Page_Size_Width", relatedEntity)
						},
						OffsetX = GetValue<float>(rowData, FindColumn(dataTable, "Page_Offset_X"), "Formats", "Page_Offset_X", relatedEntity),
						OffsetY = GetValue<float>(rowData, FindColumn(dataTable, "Page_Offset_Y"), "Formats", "Page_Offset_Y", relatedEntity)
					},
					Dimensions = new Dimensions
					{
						Label = new Size
						{
							Height = GetValue<float>(rowData, FindColumn(dataTable, "Label_Height"), "Formats", "Label_Height", relatedEntity),
							Width = GetValue<float>(rowData, FindColumn(dataTable, "Label_Width"), "Formats", "Label_Width", relatedEntity)
						},
						LabelMargins = new Margins
						{
							Top = GetValue<float>(rowData, FindColumn(dataTable, "Label_Margins_Top"), "Formats", "Label_Margins_Top", relatedEntity),
							Bottom = GetValue<float>(rowData, FindColumn(dataTable, "Label_Margins_Bottom"), "Formats", "Label_Margins_Bottom", relatedEntity),
							Left = GetValue<float>(rowData, FindColumn(dataTable, "Label_Margins_Left"), "Formats", "Label_Margins_Left", relatedEntity),
							Right = GetValue<float>(rowData, FindColumn(dataTable, "Label_Margins_Right"), "Formats", "Label_Margins_Right", relatedEntity)
						},
						Repeat = new Size
						{
							Height = GetValue<float>(rowData, FindColumn(dataTable, "Repeat_Height"), "Formats", "Repeat_Height", relatedEntity),
							Width = GetValue<float>(rowData, FindColumn(dataTable, "Repeat_Width"), "Formats", "Repeat_Width", relatedEntity)
						},
						Corner = new Size
						{
							Height = GetValue<float>(rowData, FindColumn(dataTable, "Corner_Height"), "Formats", "Corner_Height", relatedEntity),
							Width = GetValue<float>(rowData, FindColumn(dataTable, "Corner_Width"), "Formats", "Corner_Width", relatedEntity)
						},
						HeightToContentFit = GetValue<bool>(rowData, FindColumn(dataTable, "HeightToContentFit"), "Formats", "HeightToContentFit", relatedEntity)
					},
					Unit = GetValue<Unit>(rowData, FindColumn(dataTable, "Unit"), "Formats", "Unit", relatedEntity),
					CutType = GetValue<CutType>(rowData, FindColumn(dataTable, "CutType"), "Formats", "CutType", relatedEntity),
					Decoration = new Decoration
					{
						Font = new Font
						{
							Background = HexToInt(GetValue<String>(rowData, FindColumn(dataTable, "Font_Background"), "Formats", "Font_Background", relatedEntity)),
							Bold = GetValue<bool>(rowData, FindColumn(dataTable, "Font_Bold"), "Formats", "Font_Bold", relatedEntity),
							Color = HexToInt(GetValue<String>(rowData, FindColumn(dataTable, "Font_Color"), "Formats", "Font_Color", relatedEntity)),
							Italics = GetValue<bool>(rowData, FindColumn(dataTable, "Font_Italics"), "Formats", "Font_Italics", relatedEntity),
							Name = GetValue<String>(rowData, FindColumn(dataTable, "Font_Name"), "Formats", "Font_Name", relatedEntity),
							Size = GetValue<int>(rowData, FindColumn(dataTable, "Font_Size"), "Formats", "Font_Size", relatedEntity),
							Underline = GetValue<bool>(rowData, FindColumn(dataTable, "Font_Underline"), "Formats", "Font_Underline", relatedEntity),
							Uppercase = GetValue<bool>(rowData, FindColumn(dataTable, "Font_Uppercase"), "Formats", "Font_Uppercase", relatedEntity),
						},
						LabelColor = HexToInt(GetValue<String>(rowData, FindColumn(dataTable, "Decoration_LabelColor"), "Formats", "Decoration_LabelColor", relatedEntity)),
						PaperColor = HexToInt(GetValue<String>(rowData, FindColumn(dataTable, "Decoration_PaperColor"), "Formats", "Decoration_PaperColor", relatedEntity)),
						WrapMode = GetWrapMode(GetValue<String>(rowData, FindColumn(dataTable, "Decoration_WrapMode"), "Formats", "Decoration_WrapMode", relatedEntity)),
						AutosizeContent = GetValue<bool>(rowData, FindColumn(dataTable, "Decoration_AutosizeContent"), "Formats", "Decoration_AutosizeContent", relatedEntity),
						LabelBorder = GetValue<bool>(rowData, FindColumn(dataTable, "Decoration_LabelBorder"), "Formats", "Decoration_LabelBorder", relatedEntity),
						Flag = GetFlag(GetValue<String>(rowData, FindColumn(dataTable, "Decoration_Flag"), "Formats", "Decoration_Flag", relatedEntity))
					},
					Protect = GetValue<bool>(rowData, FindColumn(dataTable, "Protect"), "Formats", "Protect", relatedEntity),
					Password = GetValue<String>(rowData, FindColumn(dataTable, "Password"), "Formats", "Password", relatedEntity),
					Gap = GetValue<float>(rowData, FindColumn(dataTable, "Gap"), "Formats", "Gap", relatedEntity),
					System = GetValue<bool>(rowData, FindColumn(dataTable, "System"), "Formats", "System", relatedEntity),
					DynamicHeight = GetValue<bool>(rowData, FindColumn(dataTable, "DynamicHeight"), "Formats", "DynamicHeight", relatedEntity),
					TextOrientation = GetValue<int>(rowData, FindColumn(dataTable, "TextOrientation"), "Formats", "TextOrientation", relatedEntity),
					RotationAngle = GetValue<int>(rowData, FindColumn(dataTable, "RotationAngle"), "Formats", "RotationAngle", relatedEntity),
					WaterMarkImgName = GetValue<String>(rowData, FindColumn(dataTable, "WaterMarkImgName"), "Formats", "WaterMarkImgName", relatedEntity),
					Template = GetValue<bool>(rowData, FindColumn(dataTable, "Template"), "Formats", "Template", relatedEntity),
					TemplatePassword = GetValue<String>(rowData, FindColumn(dataTable, "TemplatePassword"), "Formats", "TemplatePassword", relatedEntity),
					OriginalFormatName = GetValue<String>(rowData, FindColumn(dataTable, "OriginalFormatName"), "Formats", "OriginalFormatName", relatedEntity),
					WireMode = GetValue<bool>(rowData, FindColumn(dataTable, "WireMode"), "Formats", "WireMode", relatedEntity),
					IsModified = GetValue<bool>(rowData, FindColumn(dataTable, "IsModified"), "Formats", "IsModified", relatedEntity),
					TwoSidedPreferences = new TwoSidedPreferences
					{
						InvertedPrint = GetValue<bool>(rowData, FindColumn(dataTable, "TwoSidedPreferences_InvertedPrint"), "Formats", "TwoSidedPreferences_InvertedPrint", relatedEntity),
						PrintOrderDisplay = GetValue<bool>(rowData, FindColumn(dataTable, "TwoSidedPreferences_PrintOrderDisplay"), "Formats", "TwoSidedPreferences_PrintOrderDisplay", relatedEntity),
						SameContentPrint = GetValue<bool>(rowData, FindColumn(dataTable, "TwoSidedPreferences_SameContentPrint"), "Formats", "TwoSidedPreferences_SameContentPrint", relatedEntity),
						TwoSidedPrint = GetValue<bool>(rowData, FindColumn(dataTable, "TwoSidedPreferences_TwoSidedPrint"), "Formats", "TwoSidedPreferences_TwoSidedPrint", relatedEntity),
						IsNew = GetValue<bool>(rowData, FindColumn(dataTable, "TwoSidedPreferences_IsNew"), "Formats", "TwoSidedPreferences_IsNew", relatedEntity)
					}
				};
				// Template rows are read and validated but not returned, so they are never
				// written.
				if (!format.Template)
				{
					formats.Add(new KeyValuePair<XlsExportState, Format>(state, format));
				}
			}
			return formats;
		}

		/// <summary>
		/// Get media type with a given name from a list.
		/// </summary>
		/// <param name="mediaTypes">Media type list.</param>
		/// <param name="name">Name of the media type to find.</param>
		/// <returns>Media type with a given name if it exists, an exception is thrown otherwise.</returns>
		private MediaType GetMediaType(List<MediaType> mediaTypes, string name)
		{
			// Both sides are lowercased, so "Roll" matches "roll", and the first match in list
			// order wins.
			var result = mediaTypes.FirstOrDefault(m => m.Name.ToLower().Equals(name.ToLower()));
			if (result != null)
			{
				return result;
			}
			// With no match, a message is recorded and the exception rolls back ReadExcelFile.
			var message = String.Format(Messages.MediaTypeNotFound, name);
			ValidationErrors.Add(message);
			throw new Exception(message);
		}

		/// <summary>
		/// Get printer type with a given name from a list.
		/// </summary>
		/// <param name="printerTypes">Printer type list.</param>
		/// <param name="name">Name of the printer type to find.</param>
		/// <returns>Printer type with a given name if it exists, an exception is thrown otherwise.</returns>
		private PrinterType GetPrinterType(List<PrinterType> printerTypes, string name)
		{
			// Case-insensitive name match, the same as GetMediaType. The first match in list order
			// wins.
			var result = printerTypes.FirstOrDefault(m => m.Name.ToLower().Equals(name.ToLower()));
			if (result != null)
			{
				return result;
			}
			// An unknown printer type name records a message and throws, which aborts the import.
			var message = String.Format(Messages.PrinterTypeNotFound, name);
			ValidationErrors.Add(message);
			throw new Exception(message);
		}

		/// <summary>
		/// Load printer types from excel file into Printer Types collection.
		/// </summary>
		/// <param name="dataTable">Printer types spreadsheet.</param>
		/// <returns>Printer Types and its status list.</returns>
		protected List<KeyValuePair<string, PrinterType>> LoadPrinterTypes(DataTable dataTable)
        {
			// Columns are resolved once up front, so a missing header fails before any row is
			// read. State is still looked up separately for each row.
			var nameColumn = FindColumn(dataTable, "Name");
			var maxPageSizeHeightColumn = FindColumn(dataTable, "MaxPageSize_Height");
			var maxPageSizeWidthColumn = FindColumn(dataTable, "MaxPageSize_Width");
			var minPageSizeHeightColumn = FindColumn(dataTable, "MinPageSize_Height");
			var minPageSizeWidthColumn = FindColumn(dataTable, "MinPageSize_Width");
			var systemColumn = FindColumn(dataTable, "System");
			var continuousPrintColumn = FindColumn(dataTable, "ContinuousPrint");
			var twoSidedPrintColumn = FindColumn(dataTable, "TwoSidedPrint");
			var iconNameColumn = FindColumn(dataTable, "IconName");

			var printerTypes = new List<KeyValuePair<string, PrinterType>>();
			for (int row = 1; row < dataTable.Rows.Count; row++)
			{
				DataRow rowData = dataTable.Rows[row];
				// Name is read first only to label this row's entity in error messages.
				string relatedEntity = GetValue<String>(rowData, nameColumn, "MediaType", "Name", "");
				// State is kept as raw text. UpdatePrinterType and DeletePrinterType compare it
				// with the XlsExportState names.
				var state = GetValue<String>(rowData, FindColumn(dataTable, "State"), "PrinterTypes", "State", relatedEntity);
				var printerType = new PrinterType
				{
					Name = GetValue<String>(rowData, nameColumn, "PrinterTypes", "Name", relatedEntity),
					MaxPageSize = new Size
					{
						Height = GetValue<float>(rowData, maxPageSizeHeightColumn, "PrinterTypes", "MaxPageSize_Height", relatedEntity),
						Width = GetValue<float>(rowData, maxPageSizeWidthColumn, "PrinterTypes", "MaxPageSize_Width", relatedEntity)
					},
					MinPageSize = new Size
					{
						Height = GetValue<float>(rowData, minPageSizeHeightColumn, "PrinterTypes", "MinPageSize_Height", relatedEntity),
						Width = GetValue<float>(rowData, minPageSizeWidthColumn, "PrinterTypes", "MinPageSize_Width", relatedEntity)
					},
					ContinuousPrint = GetValue<bool>(rowData, continuousPrintColumn, "PrinterTypes", "ContinuousPrint", relatedEntity),
					TwoSidedPrint = GetValue<bool>(rowData, twoSidedPrintColumn, "PrinterTypes", "TwoSidedPrint", relatedEntity),
					IconName = GetValue<String>(rowData, iconNameColumn, "PrinterTypes", "IconName", relatedEntity),
					System = GetValue<bool>(rowData, systemColumn, "PrinterTypes", "System", relatedEntity)
				};
				// Every row is kept, whatever its state. Filtering happens in the update and
				// delete methods.
				printerTypes.Add(new KeyValuePair<String, PrinterType>(state, printerType));
			}
			return printerTypes;
        }

        /// <summary>
        /// Load media types from excel file into MediaTypes collection.
        /// </summary>
        /// <param name="dataTable">Media types spreadsheet.</param>
        /// <returns>MediaTypes and its status list.</returns>
        protected List<KeyValuePair<string, MediaType>> LoadMediaTypes(DataTable dataTable)
		{
			var mediaTypes = new List<KeyValuePair<String, MediaType>>();
			// Name, IconName and System columns are resolved before the loop, so a missing header
			// fails before any row is read.
			var nameColumn = FindColumn(dataTable, "Name");
			var iconNameColumn = FindColumn(dataTable, "IconName");
			var systemColumn = FindColumn(dataTable, "System");
			for (int row = 1; row < dataTable.Rows.Count; row++)
			{
				DataRow rowData = dataTable.Rows[row];
				string relatedEntity = GetValue<String>(rowData, nameColumn, "MediaType", "Name", "");
				// State stays raw text, matched later by UpdateMediaType and DeleteMediaType.
				var state = GetValue<String>(rowData, FindColumn(dataTable, "State"), "MediaType", "State", relatedEntity);
				var mediaType = new MediaType
				{
					Name = GetValue<String>(rowData, nameColumn, "MediaType", "Name", relatedEntity),
					IconName = GetValue<String>(rowData, iconNameColumn, "MediaType", "IconName", relatedEntity),
					System = GetValue<bool>(rowData, systemColumn, "MediaType", "System", relatedEntity)
				};
				// Rows with any or no state are all kept here.
				mediaTypes.Add(new KeyValuePair<string, MediaType>(state, mediaType));
			}
			return mediaTypes;
		}

		/// <summary>
		/// Get wrap mode according to its name.
		/// </summary>
		/// <param name="value">Wrap mode name.</param>
		/// <returns></returns>
		protected WrapMode GetWrapMode(string value)
		{
			WrapMode mode;
			// Convert.ToString turns null into empty text, which TryParse rejects, so a blank cell
			// gives CharWrap. TryParse is case-sensitive here and also accepts numeric text.
			if (Enum.TryParse(Convert.ToString(value), out mode))
			{
				return mode;
			}
			return WrapMode.CharWrap;
		}

		/// <summary>
		/// Get flag according to its name.
		/// </summary>
		/// <param name="value">Flag name.</param>
		/// <returns></returns>
		protected Flag? GetFlag(string value)
		{
			Flag flag;
			// Blank or unparseable text gives null, matching how BuildFormatWorkSheet writes a
			// missing flag.
			if (Enum.TryParse(Convert.ToString(value), out flag))
			{
				return flag;
			}
			return null;
		}

		/// <summary>
		/// Gets value of a cell at a specified cell.
		/// </summary>
		/// <typeparam name="T">Type of value in a cell.</typeparam>
		/// <param name="row">Avaialble row to be read.</param>
		/// <param name="column">Available column to be read.</param>
		/// <returns>Cell value or default value or null if no value is available at a given column and row.</returns>
		private T GetValue<T>(DataRow row, DataColumn column, string tableName, string columnName, string entityName)
		{
			try
			{
				// Conversion depends on T and is checked in this order: Unit and CutType are
				// parsed with fallbacks, blank numbers become 0, blank booleans become false,
				// blank or whitespace strings become null, and everything else goes through
				// Convert.ChangeType.
				if (row != null && column != null)
				{
					if (typeof(T) == typeof(Unit))
					{
						Unit unit;
						if (Enum.TryParse(Convert.ToString(row[column]), out unit))
						{
							return (T)(object)unit;
						}
						// An unparseable Unit falls back to the MeasurementUnits setting instead
						// of failing.
						return (T)(object)Properties.Settings.Default.MeasurementUnits;
					}
					if (typeof(T) == typeof(CutType))
					{
						CutType cut;
						if (Enum.TryParse(Convert.ToString(row[column]), out cut))
						{
							return (T)(object)cut;
						}
						// An unparseable CutType falls back to Die.
						return (T)(object)CutType.Die;
					}
					if (typeof(T) == typeof(float) || typeof(T) == typeof(int))
					{
						// Blank numeric cells, including DBNull, whose text is empty, become 0
						// instead of reaching ChangeType.
						if (String.IsNullOrEmpty(row[column].ToString()))
						{
							return (T)Convert.ChangeType(0, typeof(T));
						}
					}
					if (typeof(T) == typeof(bool) && String.IsNullOrEmpty(row[column].ToString()))
					{
						return (T)Convert.ChangeType(false, typeof(T));
					}
					// ChangeType(null, typeof(string)) yields null, so blank text cells are read
					// as null.
					if (typeof(T) == typeof(string) && String.IsNullOrWhiteSpace(row[column].ToString()))
					{
						return (T)Convert.ChangeType(null, typeof(T));
					}
					// Everything else is converted by ChangeType. For example, the text "abc" for
					// an int throws FormatException, and the text "True" for a bool gives true.
					return (T)Convert.ChangeType(row[column], typeof(T));
				}
				// With no row or column, numbers default to 0 and booleans to false.
				if (typeof(T) == typeof(float) || typeof(T) == typeof(int))
				{
					return (T)Convert.ChangeType(0, typeof(T));
				}
				if (typeof(T) == typeof(bool))
				{
					return (T)Convert.ChangeType(false, typeof(T));
				}
			}
			catch (Exception e)
			{
				// The message names the sheet, the row's entity and the column. The exception is
				// then rethrown to abort the import.
				ValidationErrors.Add(String.Format(Messages.InvalidExcelDataFiled, tableName, entityName, columnName));
				throw e;
			}
			// Reached only when row or column is null and T is neither a number nor bool. For
			// string this yields null.
			return (T)Convert.ChangeType(null, typeof(T));
		}


		/// <summary>
		/// Find an excel column with colum header specified by name.
		/// </summary>
		/// <param name="dataTable">Spreadsheet in the excel file.</param>
		/// <param name="name">Column header value.</param>
		/// <returns>Excel column, an exception is thrown if no column is found.</returns>
		protected DataColumn FindColumn(DataTable dataTable, string name)
		{
			// Each column's row-0 cell is compared exactly, case included, with name, and the
			// first match is returned.
			foreach (DataColumn dataColumn in dataTable.Columns)
			{
				var value = dataTable.Rows[0][dataColumn];
				if (name.Equals(value.ToString()))
				{
					return dataColumn;
				}
			}
			// When no header matches, the message is recorded and thrown, which rolls back an
			// import in progress.
			var result = String.Format(Messages.ColumNameNotFound, name, dataTable);
			ValidationErrors.Add(result);
			throw new Exception(result);
		}

        /// <summary>
        /// Reads the first sheet of an xls or xlsx file and returns one pair per data row. The
        /// pairs are taken from the columns headed column1 and column2, by default "Key" and
        /// "Value".
        /// </summary>
        public List<KeyValuePair<string, string>> GetFileKeyValuekMap(string fileName, string column1 = "Key", string column2 = "Value")
        {
            List<KeyValuePair<string, string>> kvpList = new List<KeyValuePair<string, string>>();
            try
            {
                FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read);
                // The reader is picked from the file name. A name ending in "xls" uses the binary
                // reader; anything else, for example "map.xlsx", uses the OpenXML reader.
                IExcelDataReader excelReader = fileName.EndsWith("xls") ? ExcelReaderFactory.CreateBinaryReader(stream) : ExcelReaderFactory.CreateOpenXmlReader(stream);

                DataTableCollection dataTables = excelReader.AsDataSet().Tables;
                DataTable dataTable = dataTables[0];
                excelReader.Close();

                // Errors are cleared after the file is read, so the set holds only messages from
                // the column and cell reads below.
                ValidationErrors.Clear();

                if (dataTables.Count > 0)
                {
                    DataColumn labelColumn = FindColumn(dataTable, column1);
                    DataColumn nameColumn = FindColumn(dataTable, column2);

                    // Row 0 holds the headers. Blank cells give null keys or values, and duplicate
                    // keys are kept as separate pairs in row order.
                    for (int r = 1; r < dataTable.Rows.Count; r++)
                    {
                        DataRow rowData = dataTable.Rows[r];
                        string label = GetValue<string>(rowData, labelColumn, "Format", column1, "");
                        string name = GetValue<string>(rowData, nameColumn, "Format", column2, "");
                        kvpList.Add(new KeyValuePair<string, string>(label, name));
                    }
                    return kvpList;
                }
            }
            catch (Exception e)
            {
                // Exceptions are rethrown as they are. Messages added by FindColumn or GetValue
                // stay in ValidationErrors for the caller.
                throw e;
            }
            return kvpList;
        }


    }
}
