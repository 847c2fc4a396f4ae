/*
 * Backs a label-format editing form. It holds one Format object, fills in defaults for a new
 * format, and converts the format's lengths from inches to millimeters. It adjusts gap, page
 * height, repeat height and dynamic height when the printer or media changes, and checks the whole
 * format before it is accepted. MaxRows and MaxColumns are recomputed from the label, repeat and
 * page sizes each time Format is replaced, and PerformFormatValidation later compares the layout
 * against them, so they must be current before validation runs. Its methods share the registered
 * editors, the Format object and one database session opened per instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.CodeView;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing.Native;
using BrilaRix.Model;
using BrilaRix.CommonUtils;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Properties;
using BrilaRix.Runtime;
using Microsoft.Win32;
using NHibernate;
using NHibernate.Linq;

namespace BrilaRix.ViewModel
{
    using Settings = BrilaRix.Properties.Settings;
    using Resources = BrilaRix.Resources.Localization.Messages.Resources;
    using ControlsResources = BrilaRix.Resources.Localization.Controls.Resources;
    using EditValueChangedEventArgs = DevExpress.Xpf.Editors.EditValueChangedEventArgs;
    using ValidationResult = DevExpress.Xpf.Printing.Native.ValidationResult;
    using Size = BrilaRix.Model.Size;
    using Style = BrilaRix.Model.Style;
    using FontFamily = System.Drawing.FontFamily;

    /// <summary>
    /// The POCO attribute lets DevExpress generate a subclass in which virtual properties such as
    /// Format, Visibility and IsFavoriteFormat raise change notifications, and OnFormatChanged runs
    /// after Format changes. Non-virtual properties like MaxRows need explicit RaisePropertyChanged
    /// calls.
    /// </summary>
    [POCOViewModel]
    public class FormatViewModel : AbstractNavigationViewModel
    {
        /// <summary>
        /// Editors registered through Validate. Because it is a set, registering the same editor
        /// twice keeps one entry. HasRulesError and ValidateEditors both read it.
        /// </summary>
        public HashSet<BaseEdit> editors = new HashSet<BaseEdit>();
        /// <summary>
        /// Font sizes offered for ordinary fonts. AvailableFonts starts as a copy of this list, and
        /// FontFamilyChanged refills it from here.
        /// </summary>
        public List<string> _regularFonts = new List<string>(new[]{"6", "7", "8", "9", "10", "11", "12", "14","16","18","20","22","24","26", "28", "36", "48", "72", "144", "256" });
        /// <summary>
        /// The only two sizes offered when an embosser font family is chosen.
        /// </summary>
        public List<string> _embosserFonts = new List<string>(new[]{ "9", "13" });
        /// <summary>
        /// Opened when the instance is created, whichever constructor runs, and used by MediaTypes
        /// and PrinterTypes. The finalizer disposes it.
        /// </summary>
        private ISession Session = DbSessionProvider.Instance.OpenSession();
        private ObservableCollection<string> _availableFonts;
        private EditorState editorState;

        // ReSharper disable once UnusedMember.Global
        public bool HasRulesError
        {
            get
            {
                // True as soon as one registered editor reports an error. With no editors
                // registered it is false.
                return editors.Any(editor => editor.HasValidationError);
            }
        }

        public ObservableCollection<string> AvailableFonts
        {
            // Created on first read from the regular sizes. Later reads return the same instance,
            // which FontFamilyChanged clears and refills in place, so bound views keep their
            // reference.
            get => _availableFonts ?? (_availableFonts = new ObservableCollection<string>(_regularFonts));
            set => _availableFonts = value;
        }

        /// <summary>
        /// Set only by the constructor that receives an existing format, from its layout, so they
        /// hold the rows and columns that format had when editing began.
        /// </summary>
        public int OldColumnsNumber { get; set; }
        public int OldRowsNumber { get; set; }
        /// <summary>
        /// Upper limits computed by GetMaxSupportedColumns and GetMaxSupportedRows. ValidatePage
        /// rejects layouts above them.
        /// </summary>
        public int MaxColumns { get; set; }
        public int MaxRows { get; set; }
        public virtual bool IsFavoriteFormat { get; set; }

        /// <summary>
        /// Runs the visibility-only constructor first, so the new-format defaults are in place,
        /// then keeps the editor state. Only instances built here get margin validation, since
        /// ValidateLabelMargins returns null without it.
        /// </summary>
        public FormatViewModel(Visibility visibility, EditorState editorState) : this(visibility)
        {
            this.editorState = editorState;
        }

        public virtual Visibility Visibility { get; set; }

        /// <summary>
        /// Preview document.
        /// </summary>
        public virtual Document PreviewDocument { get; set; }

        public virtual Format Format { get; set; }

        public bool IsEnabledRepeatHeight { get; set; }
        public Visibility DocumentProperties { get; set; }


        /// <summary>
        /// Builds a default format in inches: a 1 by 1 label repeated every 1 unit, with no corner
        /// or margins. The page holds one row and one column on 8.5 by 11, with the default font
        /// and white label and paper colors.
        /// </summary>
        public FormatViewModel(Visibility visibility)
        {
            DocumentProperties = visibility;
            // This field must be hidden by default
            Visibility = Visibility.Hidden;

            // Packs the four white channel bytes into one int in R, G, B, A order. With all four
            // bytes at 255 the result is -1 whatever the byte order.
            var white = BitConverter.ToInt32(
                new[] {Colors.White.R, Colors.White.G, Colors.White.B, Colors.White.A}, 0);
            Format = new Format
            {
                Unit = Unit.Inches,
                Version = 1,
                Decoration = new Decoration
                {
                    Font = Settings.Default.DefaultFont,
                    LabelColor = white,
                    PaperColor = white
                },
                Dimensions = new Dimensions
                {
                    LabelMargins = new Margins
                    {
                        Top = 0,
                        Left = 0,
                        Right = 0,
                        Bottom = 0
                    },
                    Corner = new Size
                    {
                        Width = 0,
                        Height = 0
                    },
                    Repeat = new Size
                    {
                        Width = 1,
                        Height = 1
                    },
                    Label = new Size
                    {
                        Width = 1,
                        Height = 1
                    },
                },
                Page = new Page
                {
                    Layout = new Layout
                    {
                        Columns = 1,
                        Rows = 1
                    },
                    Margins = new Margins
                    {
                        Bottom = 0,
                        Left = 0,
                        Right = 0,
                        Top = 0
                    },
                    Size = new Size
                    {
                        Width = 8.5f,
                        Height = 11f
                    }
                }
            };
        }

        /// <summary>
        /// The finalizer runs on the finalizer thread at an unknown time. It disposes this
        /// session.
        /// </summary>
        ~FormatViewModel(){
            if (Session != null)
            {
                Session.Dispose();
            }
        }

        /// <summary>
        /// Converts every listed length (corner, repeat, label size, page size, page margins and
        /// offsets), then marks the format as millimeters. Each value goes through ConvertUnit
        /// while Format.Unit still holds the old unit, so the unit must be changed last; if it were
        /// set first, every call would see matching units and return values unchanged. A format
        /// already in millimeters is not scaled. Example: an 8.5 inch page width becomes 8.5 × 25.4
        /// = 215.9.
        /// </summary>
        public void ConvertUnitsInMilimeters()
        {
            Format.Dimensions.Corner.Height = ConvertUnit(Format.Dimensions.Corner.Height, Unit.Millimeters);
            Format.Dimensions.Corner.Width = ConvertUnit(Format.Dimensions.Corner.Width, Unit.Millimeters);
            Format.Dimensions.Repeat.Height = ConvertUnit(Format.Dimensions.Repeat.Height, Unit.Millimeters);
            Format.Dimensions.Repeat.Width = ConvertUnit(Format.Dimensions.Repeat.Width, Unit.Millimeters);
            Format.Dimensions.Label.Height = ConvertUnit(Format.Dimensions.Label.Height, Unit.Millimeters);
            Format.Dimensions.Label.Width = ConvertUnit(Format.Dimensions.Label.Width, Unit.Millimeters);

            Format.Page.Size.Height = ConvertUnit(Format.Page.Size.Height, Unit.Millimeters);
            Format.Page.Size.Width = ConvertUnit(Format.Page.Size.Width, Unit.Millimeters);
            Format.Page.Margins.Bottom = ConvertUnit(Format.Page.Margins.Bottom, Unit.Millimeters);
            Format.Page.Margins.Left = ConvertUnit(Format.Page.Margins.Left, Unit.Millimeters);
            Format.Page.Margins.Right = ConvertUnit(Format.Page.Margins.Right, Unit.Millimeters);
            Format.Page.Margins.Top = ConvertUnit(Format.Page.Margins.Top, Unit.Millimeters);

            Format.Page.OffsetX = ConvertUnit(Format.Page.OffsetX, Unit.Millimeters);
            Format.Page.OffsetY = ConvertUnit(Format.Page.OffsetY, Unit.Millimeters);

            Format.Unit = Unit.Millimeters;
        }

        /// <summary>
        /// Millimeters per inch, the factor ConvertUnit multiplies by.
        /// </summary>
        private static float MILLIMETERS_IN_INCH = 25.4f;

        /// <summary>
        /// Converts a length stored in Format.Unit into the target unit. When the units already
        /// match, or the target is inches, the value comes back unchanged. Only a target other than
        /// inches, with a different current unit, is multiplied by 25.4, so 2 inches to millimeters
        /// gives 50.8.
        /// </summary>
        protected float ConvertUnit(float value, Unit unit)
        {
            if (!Format.Unit.Equals(unit))
            {
                if (!unit.Equals(Unit.Inches))
                {
                    return value * MILLIMETERS_IN_INCH;
                }

                return value;
            }

            return value;
        }

        /// <summary>
        /// Wraps an existing format and records its starting rows and columns. With a null format
        /// nothing is set, Format stays null, and the methods that check Format for null do
        /// nothing.
        /// </summary>
        public FormatViewModel(Format format, Visibility visibility)
        {
            if (format != null)
            {
                DocumentProperties = visibility;
                Format = format;
                OldColumnsNumber = Format.Page.Layout.Columns;
                OldRowsNumber = Format.Page.Layout.Rows;
            }
        }

        /// <summary>
        /// Load watermark
        /// </summary>
        public void LoadWaterMark()
        {
            OpenFileDialog dialog = BuildOpenFileDialog();

            // ShowDialog returns a nullable bool, so comparing with true treats cancel and a
            // closed dialog alike.
            if (dialog.ShowDialog() == true)
            {
                // The whole file is read into one buffer sized to the stream length and stored in
                // the format as a Base64 string. The file name without its path is kept for
                // display.
                Stream stream = dialog.OpenFile();
                byte[] bytes = new byte[stream.Length];
                stream.Read(bytes, 0, (int) stream.Length);

                Format.WaterMark = Convert.ToBase64String(bytes);
                Format.WaterMarkImgName = dialog.SafeFileName;
                // Notifies bound views once after the image is stored and again after the label
                // color is replaced with a fixed value, so both changes reach the view.
                this.RaisePropertiesChanged();
                Format.Decoration.LabelColor = 16777215;
                this.RaisePropertiesChanged();
            }
        }

        protected OpenFileDialog BuildOpenFileDialog()
        {
            // Limits the picker to JPEG and PNG extensions and opens it in the pictures folder
            // that FileManager reports.
            return new OpenFileDialog()
            {
                Filter = "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png",
                InitialDirectory = FileManager.Instance.GetOpenPicturesDirectory()
            };
        }

        /// <summary>
        /// Delete watermark.
        /// </summary>
        public void DeleteWaterMark()
        {
            // Clearing both the data and the name removes the watermark. The label color set by
            // LoadWaterMark is left as it is.
            Format.WaterMark = null;
            Format.WaterMarkImgName = null;

            this.RaisePropertiesChanged();
        }

        /// <summary>
        /// Reset dynamic height where the media or the page layout does not allow it.
        /// </summary>
        public void ResetDynamicHeight()
        {
            if (Format != null)
            {
                // Dynamic height is turned off when both media and printer are known and the media
                // is anything other than continuous tape, heat shrink, or self-laminating on an
                // MP100 or MP300. The printer name only matters for self-laminating media. With
                // either value missing, this check leaves the flag alone.
                if (Format.MediaType != null && Format.PrinterType != null && 
                    !Format.MediaType.Name.Equals("Continuous Tape") &&
                    !Format.MediaType.Name.Equals("Heat Shrink") &&
                    (!Format.MediaType.Name.Equals("Self-Laminating") || (!Format.PrinterType.Name.Equals("MP100") && !Format.PrinterType.Name.Equals("MP300"))))
                {
                    Format.DynamicHeight = false;
                    this.RaisePropertiesChanged();
                }
                // Independently of the media, a layout with more than one row always turns dynamic
                // height off. Example: self-laminating media on an MP300 with 2 rows passes the
                // first check but is reset here.
                if (Format.Page != null && Format.Page.Layout != null && Format.Page.Layout.Rows > 1)
                {
                    Format.DynamicHeight = false;
                    this.RaisePropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Refresh the format preview.
        /// <seealso cref="Format"/>
        /// </summary>
        public void PreviewFormat()
        {
            // Force visual layer update.
            var f = Format;
            // Setting Format to null and back makes the POCO property raise two change
            // notifications, so the view redraws even though the object is the same.
            // OnFormatChanged also runs twice, which is why the max-row and max-column methods
            // check for a null format.
            Format = null;
            Format = f;
            this.RaisePropertiesChanged();
        }

        public void Validate(BaseEdit editor)
        {
            // Only registers the editor. The editor's own rules produce the error, which
            // HasRulesError and ValidateEditors read later.
            editors.Add(editor);
        }

        /// <summary>
        /// Runs after Format is assigned a different object. Changes to values nested inside Format
        /// do not trigger it, so after sizes are edited, MaxRows and MaxColumns are refreshed only
        /// by reassigning Format or calling the two methods directly.
        /// </summary>
        protected void OnFormatChanged()
        {
            ValidateMaxRows();
            ValidateMaxColumns();
        }

        public void ValidateMaxColumns()
        {
            if (Format != null)
            {
                MaxColumns = GetMaxSupportedColumns();
                // MaxColumns is not virtual, so the view learns of the new value only through this
                // explicit notification.
                this.RaisePropertyChanged(x => x.MaxColumns);
            }
        }

        protected int GetMaxSupportedColumns()
        {
            // Counts how many labels fit side by side: the first label takes its full width and
            // each further column adds one repeat width. It returns 0 when the repeat width is not
            // positive or a single label is already wider than the page.
            int result = 0;
            var labelWidth = Format.Dimensions.Label.Width;
            float currentWidth = labelWidth;
            if (Format.Dimensions.Repeat.Width > 0 && currentWidth <= Format.Page.Size.Width)
            {
                result++;
                for (; result <= 100; result++)
                {
                    // The subtraction cancels out, so each step adds exactly the repeat width.
                    // Example: label 2, repeat 2.5 and page 8.5 give widths 2, 4.5, 7, 9.5; the
                    // fourth exceeds the page, so 3 is returned.
                    currentWidth += labelWidth - (labelWidth - Format.Dimensions.Repeat.Width);
                    if (currentWidth > Format.Page.Size.Width)
                    {
                        return result;
                    }
                }
            }

            return 0;
        }

        public void ValidateMaxRows()
        {
            if (Format != null)
            {
                MaxRows = GetMaxSupportedRows();
                this.RaisePropertyChanged(x => x.MaxRows);
            }
        }

        protected int GetMaxSupportedRows()
        {
            // Counts rows the same way, but every input is rounded to three decimals first, so
            // sizes that differ only past the third decimal compare as equal.
            int result = 0;
            var labelHeight = Math.Round(Format.Dimensions.Label.Height, 3);
            var currentHeight = Math.Round(labelHeight, 3);
            var repeatHeigth = Math.Round(Format.Dimensions.Repeat.Height, 3);
            var pageHeight = Math.Round(Format.Page.Size.Height, 3);
            if (repeatHeigth > 0 && currentHeight <= pageHeight)
            {
                result++;
                // Ends because a positive repeat height is added on each pass. Example: label 1,
                // repeat 1.25 and page 11 give heights 1, 2.25 and so on up to 11, which still
                // fit; 12.25 exceeds the page, giving 9 rows.
                while (true)
                {
                    currentHeight += labelHeight - (labelHeight - repeatHeigth);
                    if (currentHeight > pageHeight)
                    {
                        return result;
                    }
                    result++;
                }
            }

            return 0;
        }

        public bool ValidatePrinterTypeSwitching(string newPrinterName, string currentPrinterName)
        {
            // Asks FormatUtil whether the format may move between the two printers. On refusal the
            // user sees an error box and false is returned.
            var isValid = FormatUtil.GetInstance().ValidateSwitchFormat(newPrinterName, currentPrinterName);
            if (!isValid)
            {
                MessageBoxService.Show(Resources.SwithEmbosserType, ControlsResources.ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the nessesary warning and error messages on format.
        /// <returns>Returns <c>true</c> if all validation is passed. Otherwise <c>false</c></returns>
        /// </summary>
        public bool PerformFormatValidation()
        {
            // Each check returns null when it has nothing to report, a result with IsValid false
            // for an error, or a result with IsValid true and a message for a warning the user may
            // accept. The list order is the order of priority.
            var validationResults = new List<ValidationResult>
            {
                ValidateName(),
                ValidatePartName(),
                ValidatePrinterType(),
                ValidateMediaType(),
                ValidateDimensions(),
                ValidatePage(),
                ValidateEditors(),
                ValidateFont(),
                ValidateCorner(),
                ValidateLabelMargins(),
                ValidateFormatName()
            };
            if (!validationResults.IsEmpty())
            {
                // Nulls are dropped. The first error found is shown and ends validation with
                // false, so later errors are not reported until it is corrected.
                var validationResult = validationResults.Where(x => x != null);

                foreach (var item in validationResult.Where(x => !x.IsValid))
                {
                    MessageBoxService.Show(item.ErrorMessage,"",MessageButton.OK,MessageIcon.Warning,MessageResult.None);
                    return false;
                }

                // Only reached when there are no errors. The first warning is asked as a yes/no
                // question and its answer decides the result, so later warnings are not asked.
                // With no warnings the method returns true.
                foreach (var item in validationResult.Where(x => x.IsValid))
                {
                    return MessageBoxService.Show(item.ErrorMessage,"",MessageButton.YesNo,MessageIcon.Information,MessageResult.None).Equals(MessageResult.Yes);
                }
            }

            return true;
        }


        private ValidationResult ValidateLabelMargins()
        {
            // Without an editor state, which only one constructor sets, margins are not checked.
            if (editorState == null)
            {
                return null;
            }

            var labelWidth = Format.Dimensions.Label.Width;
            // Vertical margins are compared with the editor's minimum label height rather than the
            // format's label height. Example: a label width of 2 with left margin 1.2 and right
            // margin 1 gives 2.2 > 2, so the margins are rejected.
            var labelHeight = editorState.MinLabelHeight.Value;

            if (Format.Dimensions.LabelMargins.Left + Format.Dimensions.LabelMargins.Right > labelWidth ||
                Format.Dimensions.LabelMargins.Bottom + Format.Dimensions.LabelMargins.Top > labelHeight)
            {
                return new ValidationResult(false, Resources.InvalidMargins);
            }

            return null;
        }

        private ValidationResult ValidateCorner()
        {
            // A corner may take up at most half of the label's width and half of its height.
            if (Format.Dimensions.Corner.Width > Format.Dimensions.Label.Width/2.0)
            {
                // Example: a label 3 wide allows a corner width of up to 1.5.
                return new ValidationResult(false, Resources.CornerGreaterLabelWidth);
            }

            if (Format.Dimensions.Corner.Height > Format.Dimensions.Label.Height/2.0)
            {
                return new ValidationResult(false, Resources.CornerGreaterLabelHeight);
            }

            return null;
        }

        private ValidationResult ValidateMediaType()
        {
            if (Format.MediaType == null)
            {
                return new ValidationResult(false, Resources.MediaTypeFieldRequired);
            }

            return null;
        }

        /// <summary>
        /// Validate name field if empty or exceeds the maximum length
        /// </summary>
        /// <returns><c>null</c> if everythis is ok. Otherwise result with invalid state and error message</returns>
        protected ValidationResult ValidateName()
        {
            if (String.IsNullOrEmpty(Format.Name))
            {
                return new ValidationResult(false, Resources.NameFieldRequired);
            }
            // The name must have 1 to 25 characters. Null and empty names share the required-field
            // message.
            if (Format.Name.Length > 25)
            {
                return new ValidationResult(false, Resources.InvalidFormatNameMustBeLongerThan25);
            }

            return null;
        }

        /// <summary>
        /// Validate part name field if empty or exceeds the maximum length
        /// </summary>
        /// <returns><c>null</c> if everythis is ok. Otherwise result with invalid state and error message</returns>
        protected ValidationResult ValidatePartName()
        {
            if (String.IsNullOrEmpty(Format.PartName))
            {
                return new ValidationResult(false, ControlsResources.PartNameFieldIsRequired);
            }
            // Part names have the same 1 to 25 character limit and reuse the format-name length
            // message.
            if (Format.PartName.Length > 25)
            {
                return new ValidationResult(false, Resources.InvalidFormatNameMustBeLongerThan25);
            }

            return null;
        }

        protected ValidationResult ValidatePrinterType()
        {
            if (Format.PrinterType == null)
            {
                return new ValidationResult(false, Resources.PrinterTypeFieldRequired);
            }
            // Page-overflow checks are skipped for the printer named exactly "Thermal". Running
            // past the page or into the bottom margin is only a warning. A repeat height taller
            // than the page is an error, except on the two-sided thermal printer. Only the first
            // matching case is reported.
            if (!Format.PrinterType.Name.Equals("Thermal"))
            {
                // Example: 3 rows, repeat 3, label 2.5 and top margin 0.5 give 9. On an 11 high
                // page with a 2.5 bottom margin this fits the page but reaches into the margin (9
                // > 8.5), so the margin warning is returned.
                if (CalculetedColumnHeight() > Format.Page.Size.Height)
                {
                    return new ValidationResult(true, Resources.FormatRunOffBottomPage);
                }
                else if (CalculetedColumnHeight() > Format.Page.Size.Height - Format.Page.Margins.Bottom)
                {
                    return new ValidationResult(true, Resources.FormatRunIntoBottomMarginArea);
                }
                else if (!Format.PrinterType.Name.Equals("Two-Sided Thermal Printer") && Format.Dimensions.Repeat.Height > Format.Page.Size.Height)
                {
                    return new ValidationResult(false, Resources.RepeatHeightLessPageHeight);
                }
            }

            return null;
        }

        protected ValidationResult ValidateDimensions()
        {
            // Errors come first, in a fixed order: the label must fit the page, the repeat must be
            // at least the label size, and the repeat width must fit the page. Only then are the
            // width warnings checked.
            if (Format.Dimensions.Label.Width > Format.Page.Size.Width)
            {
                return new ValidationResult(false, Resources.LabelWidthLessPageWidth);
            }
            if (Format.Dimensions.Label.Height > Format.Page.Size.Height)
            {
                return new ValidationResult(false, Resources.LabelHeightLessPageHeight);
            }
            if (Format.Dimensions.Repeat.Width < Format.Dimensions.Label.Width)
            {
                return new ValidationResult(false, Resources.RepeatWidthtGreaterPageWidth);
            }
            if (Format.Dimensions.Repeat.Height < Format.Dimensions.Label.Height)
            {
                return new ValidationResult(false, Resources.RepeatHeightGreaterPageHeight);
            }
            if (Format.Dimensions.Repeat.Width > Format.Page.Size.Width)
            {
                return new ValidationResult(false, Resources.RepeatWidthLessPageWidth);
            }
            // Running off the page side is checked before the right margin, since a row past the
            // page is also past the margin. Either case is only a warning.
            if (CalculetedRowWidth() > Format.Page.Size.Width)
            {
                return new ValidationResult(true, Resources.FormatRunOffRightPageSide);
            }
            else if (CalculetedRowWidth() > (Format.Page.Size.Width - Format.Page.Margins.Right))
            {
                return new ValidationResult(true, Resources.FormatRunIntoRightMargin);
            }

            return null;
        }

        protected double CalculetedRowWidth()
        {
            // Full row width from the left page edge: the left margin, one repeat width per extra
            // column, then the last label. Example: repeat 2.5, 3 columns, label 2 and left margin
            // 0.25 give 5 + 2 + 0.25 = 7.25.
            return Format.Dimensions.Repeat.Width * (Format.Page.Layout.Columns - 1) +
                   Format.Dimensions.Label.Width + Format.Page.Margins.Left;
        }

        protected double CalculetedColumnHeight()
        {
            // The vertical counterpart of the row width, using rows, repeat height, label height
            // and top margin.
            return Format.Dimensions.Repeat.Height * (Format.Page.Layout.Rows - 1) +
                   Format.Dimensions.Label.Height + Format.Page.Margins.Top;
        }

        protected ValidationResult ValidateFont()
        {
            // Skipped when no font size is set or the format has no UI unit.
            if (Format.Decoration.Font.Size != 0)
            {
                if (Format.UIUnit != null)
                {
                    double width;
                    // Measures sample text with letters that reach above and below the line, in
                    // the System family at 96 DPI. It warns when the text height reaches the label
                    // height; the measured width is required by the call but not used.
                    var size = TextUtils.GetInstance().ToFormattedText(new TextPart
                    {
                        Text = "qyjt"
                    }, new Style
                    {
                        BackgroundColor = "white",
                        Color = "black",
                        FontSize = Format.Decoration.Font.Size,
                        FontFamily = "System"
                    }, 96d, out width);
                    if (size.Height >= Format.Dimensions.Label.Height)
                    {
                        return new ValidationResult(true, Resources.TooLargeLabelFontSize);
                    }
                }
            }
            return null;
        }

        protected ValidationResult ValidatePage()
        {
            // Row and column counts must be at least 1 and at most the computed maxima. Rows are
            // checked before columns.
            if (Format.Page.Layout.Rows < 1)
            {
                return new ValidationResult(false, BrilaRix.Resources.Localization.Messages.Resources.InvalidPageRowsNumber);
            }
            // MaxRows and MaxColumns are set by ValidateMaxRows and ValidateMaxColumns whenever
            // Format changes.
            if (Format.Page.Layout.Rows > MaxRows)
            {
                return new ValidationResult(false, string.Format(BrilaRix.Resources.Localization.Messages.Resources.RowsCannotBeGreater,MaxRows));
            }
            if (Format.Page.Layout.Columns < 1)
            {
                return new ValidationResult(false, BrilaRix.Resources.Localization.Messages.Resources.InvalidColumnsNumber);
            }
            if (Format.Page.Layout.Columns > MaxColumns)
            {
                return new ValidationResult(false, string.Format(BrilaRix.Resources.Localization.Messages.Resources.ColumnsFieldCannotBeGreater,MaxColumns));
            }

            return null;
        }

        protected ValidationResult ValidateEditors()
        {
            // Returns the error of the first registered editor found in error, in the set's
            // enumeration order.
            foreach (var editor in editors)
            {
                if (editor.HasValidationError)
                {
                    return new ValidationResult(false, editor.ValidationError.ErrorContent.ToString());
                }
            }

            return null;
        }

        public void SetDefaultGapValue()
        {
            // For any printer other than the three thermal kinds named here, the gap is forced to
            // 0. For those three it is left as entered.
            if (Format != null && Format.PrinterType != null &&
                !Format.PrinterType.Name.Equals("Thermal") &&
                !Format.PrinterType.Name.Equals("Portable Thermal") &&
                !Format.PrinterType.Name.Equals("Two-Sided Thermal Printer"))
            {
                Format.Gap = 0;
                this.RaisePropertiesChanged();
            }
        }

        public void SetPageHeightValue()
        {
            if (Format != null && Format.PrinterType != null &&
                Format.PrinterType.Name.Equals("Thermal (Continuous Tape)"))
            {
                // On continuous-tape thermal printers the page is exactly as tall as its rows.
                // Example: 4 rows with repeat 1.5 give a page 6 high.
                Format.Page.Size.Height = Format.Page.Layout.Rows*Format.Dimensions.Repeat.Height;
                this.RaisePropertiesChanged();
            }
        }

        public void SetRepeatHeightValue()
        {
            if (Format != null && Format.PrinterType != null)
            {
                if (Format.PrinterType.Name.Equals("Thermal") ||
                    Format.PrinterType.Name.Equals("ColorWorks C3500") ||
                    Format.PrinterType.Name.Equals("ColorWorks C6500"))
                {
                    // For a single row on these printers the repeat height is derived and its
                    // editor disabled: gap 0.125 and page height 2 give 2.125. With several rows,
                    // and on other printers, the user enters it.
                    if (Format.Page.Layout.Rows == 1)
                    {
                        Format.Dimensions.Repeat.Height = Format.Gap + Format.Page.Size.Height;
                        IsEnabledRepeatHeight = false;
                    }
                    else
                    {
                        IsEnabledRepeatHeight = true;
                    }
                }
                else
                {
                    IsEnabledRepeatHeight = true;
                }
                // IsEnabledRepeatHeight is not virtual, so this general notification is what
                // updates the view.
                this.RaisePropertiesChanged();
            }
        }

        public void FontFamilyChanged(EditValueChangedEventArgs args)
        {
            // The list is cleared first so it is rebuilt from scratch each time. A null new value
            // falls back to the regular sizes.
            AvailableFonts.Clear();

            if (args.NewValue != null)
            {
                var fontFamily = args.NewValue.ToString();
                // Only these two family names switch to the embosser sizes, and the match is exact
                // and case-sensitive.
                if (fontFamily == "Embosser PES 400" || fontFamily == "Embosser MS")
                {
                    AvailableFonts.AddRange(_embosserFonts);
                    return;
                }

                AvailableFonts.AddRange(_regularFonts);
                return;
            }

            AvailableFonts.AddRange(_regularFonts);
        }

        public ValidationResult ValidateFormatName()
        {
            // Rejects a missing or empty name and any name containing <, >, a backslash, a single
            // quote or a double quote.
            if (Format == null || Format.Name == null ||
                !System.Text.RegularExpressions.Regex.Match(Format.Name, "^[^<\\\\'\">]+$").Success)
            {
                return new ValidationResult(false, Resources.InvalidFormatName);
            }
            return null;
        }

        private string FontFamilyOrDeault(string font)
        {
            // Looks for an installed font with exactly this name and falls back to the configured
            // default font name.
            var systemFonts = FontFamily.Families.FirstOrDefault(f => f.Name.Equals(font));
            if (systemFonts != null)
            {
                return font;
            }
            return Settings.Default.DefaultFontName;
        }

        public string PES400Format
        {
            // The setter ignores writes, so a binding can push a value without changing anything.
            // The getter recomputes the name on every read.
            get { return FontFamilyOrDeault("Embosser PES 400"); }
            set { }
        }

        public string PES197Format
        {
            get { return FontFamilyOrDeault("Embosser MS"); }
            set { }
        }

        public string DefaultPes400FontSize
        {
            set { }
        }

        public List<MediaType> MediaTypes
        {
            // Each read runs a new query on the instance's session and returns a new list of all
            // media types. PrinterTypes works the same way.
            get { return Session != null ? Session.Query<MediaType>().ToList() : null; }
            set { }
        }

        public List<PrinterType> PrinterTypes
        {
            get { return Session != null ? Session.Query<PrinterType>().ToList() : null; }
            set { }
        }
    }
}
