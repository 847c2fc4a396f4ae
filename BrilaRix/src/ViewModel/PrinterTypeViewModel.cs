/*
 * Builds the view model for editing a printer type, made of the model object, a flat tree of
 * editor actions and the installed font families. In the action list, IDs 1 to 7 are disabled
 * group headers. Every later entry points to one of those headers through ParentID and names
 * editor keys in EditorStateField. When an existing model is passed in, its semicolon-separated
 * DisabledActions string is applied to the freshly built list and switches off each action whose
 * keys are all listed. LoadIcon and DeleteIcon set or clear the model's Base64 icon and its file
 * name, then raise change notifications so that bound views refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using BrilaRix.Model;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.DataAnnotations;
using System.ComponentModel;
using Microsoft.Win32;
using System.IO;
using System.Drawing.Text;
using System.Drawing;
using BrilaRix.Runtime;
using BrilaRix.Resources.Localization.Controls;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class PrinterTypeViewModel : AbstractNavigationViewModel
    {
        /// <summary>
        /// LoadIcon, DeleteIcon and initActions read and write this object directly, so whatever
        /// instance is assigned here is the one that gets changed.
        /// </summary>
        public BrilaRix.Model.PrinterType PrinterType { get; set; }
        /// <summary>
        /// Each constructor fills this list with a new set of entries. Header entries have a null
        /// EditorStateField, so initActions never changes their Enabled flag and they stay false.
        /// </summary>
        public ObservableCollection<ActionWrapper> Actions { get; set; }
        /// <summary>
        /// Filled once at construction from the installed font families and not refreshed
        /// afterwards.
        /// </summary>
        public ObservableCollection<FontFamily> Fonts { get; set; }

        /// <summary>
        /// Creates a blank model and gives it empty page sizes, so bindings to MaxPageSize and
        /// MinPageSize have objects to read. initActions is not called here, so every action keeps
        /// the Enabled value that getActions gives it.
        /// </summary>
        public PrinterTypeViewModel()
        {
            PrinterType = new BrilaRix.Model.PrinterType();
            PrinterType.MaxPageSize = new Model.Size();
            PrinterType.MinPageSize = new Model.Size();
            Actions = getActions();
            Fonts = getFonts();
        }

        /// <summary>
        /// Copies the families of a new InstalledFontCollection into an observable list, in the
        /// order the collection returns them. Because this runs only in the constructors, fonts
        /// installed later do not appear until a new view model is created.
        /// </summary>
        private ObservableCollection<FontFamily> getFonts()
        {
            InstalledFontCollection installedFonts = new InstalledFontCollection();
            FontFamily[] fontFamilies = installedFonts.Families;
            ObservableCollection<FontFamily> fontList = new ObservableCollection<FontFamily>();
            foreach (FontFamily font in fontFamilies)
            {
                fontList.Add(font);
            }
            return fontList;
        }

        private ObservableCollection<ActionWrapper> getActions()
        {
            ObservableCollection<ActionWrapper> result = new ObservableCollection<ActionWrapper>();
            // Child IDs start at 8 so they follow the seven fixed header IDs. Undo gets 8, Redo
            // gets 9, Import gets 10, and so on in insertion order, so inserting or removing a
            // line shifts the ID of every action after it.
            int i = 8;

            // Headers have no EditorStateField and start disabled, and ParentID 0 marks them as
            // top-level nodes. Child entries below refer to them by these fixed IDs 1 to 7.
            result.Add(new ActionWrapper() { ID = 1, Name = Resources.Localization.Controls.Resources.Home, ParentID = 0, Enabled = false });
            result.Add(new ActionWrapper() { ID = 2, Name = Resources.Localization.Controls.Resources.Insert, ParentID = 0, Enabled = false });
            result.Add(new ActionWrapper() { ID = 3, Name = Resources.Localization.Controls.Resources.Edit, ParentID = 0, Enabled = false });
            result.Add(new ActionWrapper() { ID = 4, Name = Resources.Localization.Controls.Resources.View, ParentID = 0, Enabled = false });
            result.Add(new ActionWrapper() { ID = 5, Name = Resources.Localization.Controls.Resources.Layout, ParentID = 0, Enabled = false });
            result.Add(new ActionWrapper() { ID = 6, Name = Resources.Localization.Controls.Resources.Font, ParentID = 0, Enabled = false });
            result.Add(new ActionWrapper() { ID = 7, Name = Resources.Localization.Controls.Resources.Formats, ParentID = 0, Enabled = false });

            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Undo, ParentID = 3, EditorStateField = "undo", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Redo, ParentID = 3, EditorStateField = "redo", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Import, ParentID = 1, EditorStateField = "dataImport", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.IncreaseFont, ParentID = 1, EditorStateField = "incFont", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.DecreaseFont, ParentID = 1, EditorStateField = "decFont", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.ClearTextFormat, ParentID = 1, EditorStateField = "clearTextFormat", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Bold, ParentID = 1, EditorStateField = "bold", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Italic, ParentID = 1, EditorStateField = "italic", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Underline, ParentID = 1, EditorStateField = "underline", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Strikethrough, ParentID = 1, EditorStateField = "strikethrough", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Subscript, ParentID = 1, EditorStateField = "subscript", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Superscript, ParentID = 1, EditorStateField = "superscript", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.TextAligment, ParentID = 1, EditorStateField = "textAlign", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.VerticalAligment, ParentID = 1, EditorStateField = "verticalAlign", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Horizontal + " " + Resources.Localization.Controls.Resources.Normal, ParentID = 1, EditorStateField = "horizontalSpacingNormal", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Horizontal + " " + Resources.Localization.Controls.Resources.Increase, ParentID = 1, EditorStateField = "horizontalSpacingInc", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Horizontal + " " + Resources.Localization.Controls.Resources.Decrease, ParentID = 1, EditorStateField = "horizontalSpacingDec", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Vertical + " " + Resources.Localization.Controls.Resources.Normal, ParentID = 1, EditorStateField = "verticalSpacingNormal", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Vertical + " " + Resources.Localization.Controls.Resources.Increase, ParentID = 1, EditorStateField = "verticalSpacingInc", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Vertical + " " + Resources.Localization.Controls.Resources.Decrease, ParentID = 1, EditorStateField = "verticalSpacingDec", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.FontFamily, ParentID = 1, EditorStateField = "fontFamily", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.FontSize, ParentID = 1, EditorStateField = "fontSize", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.BackgroundColor, ParentID = 1, EditorStateField = "backgroundColor", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.FontColor, ParentID = 1, EditorStateField = "color", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.WordWrap, ParentID = 5, EditorStateField = "wordWrap", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Ungroup, ParentID = 3, EditorStateField = "ungroup", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.ChangeGroup, ParentID = 3, EditorStateField = "groupChange", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Autosize, ParentID = 1, EditorStateField = "autosize", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Stretch, ParentID = 6, EditorStateField = "autostretch", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.FitFont, ParentID = 6, EditorStateField = "autofit", Enabled = true });
            // This entry uses the same Insert caption as header 2, so two nodes share a display
            // name. They differ only by ID, parent and editor key.
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Insert, ParentID = 3, EditorStateField = "insertLabel", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Delete, ParentID = 3, EditorStateField = "deleteLabel", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Wiremarker, ParentID = 1, EditorStateField = "wireMarker", Enabled = true });
            // This EditorStateField holds two keys joined by a semicolon. Splitting
            // DisabledActions on ';' turns it into two separate entries, so initActions splits
            // this combined value too and matches each of its keys.
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Series, ParentID = 1, EditorStateField = "seriesInsert;seriesChange", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Ruler, ParentID = 4, EditorStateField = "ruler", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Flag, ParentID = 5, EditorStateField = "flag", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.SelectAll, ParentID = 3, EditorStateField = "selectAll", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.BorderLabel, ParentID = 2, EditorStateField = "borderLabel", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.TextDirection, ParentID = 5, EditorStateField = "direction", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.LabelHeight, ParentID = 5, EditorStateField = "setLabelHeight", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.DynamicHeight, ParentID = 5, EditorStateField = "dynamicHeight", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.DrawShape, ParentID = 2, EditorStateField = "drawShape", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.LockOrUnlock, ParentID = 3, EditorStateField = "lockUnlock", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Snapping, ParentID = 3, EditorStateField = "enableSnapping", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Properties, ParentID = 3, EditorStateField = "editShape", Enabled = true });
            // The Arrange entry has the single key objectOrderingUp, so DisabledActions must
            // contain exactly that key to switch this entry off.
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Arrange, ParentID = 3, EditorStateField = "objectOrderingUp", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Align, ParentID = 3, EditorStateField = "objectAlign", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.AutoFit, ParentID = 3, EditorStateField = "autoFitObject", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.SelectedRows, ParentID = 3, EditorStateField = "deleteRows", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.SelectedColumns, ParentID = 3, EditorStateField = "deleteColumns", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.InsertRow, ParentID = 3, EditorStateField = "insertRow", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.InsertColumn, ParentID = 3, EditorStateField = "insertColumn", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Merge, ParentID = 3, EditorStateField = "mergeCells", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Split, ParentID = 3, EditorStateField = "splitCells", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.RowHeight, ParentID = 3, EditorStateField = "setRowHeight", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.ColumnWidth, ParentID = 3, EditorStateField = "setColumnWidth", Enabled = true });
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Margins, ParentID = 7, EditorStateField = "setMargins", Enabled = true });
            // The last entry gets ID 63, because 56 child entries follow the seven headers.
            result.Add(new ActionWrapper() { ID = i++, Name = Resources.Localization.Controls.Resources.Swap, ParentID = 6, EditorStateField = "textSwap", Enabled = true });

            return result;
        }

        /// <summary>
        /// This constructor fills Fonts with the installed font families, as the default one does.
        /// It also keeps whatever MaxPageSize and MinPageSize the given model already has.
        /// </summary>
        public PrinterTypeViewModel(BrilaRix.Model.PrinterType printerType)
        {
            // The model is kept by reference, so icon changes and other edits made through this
            // view model show up in the caller's object.
            PrinterType = printerType;
            Actions = getActions();
            Fonts = getFonts();
            // Must run after getActions, because it rewrites the Enabled flags of the list that
            // was just built.
            initActions();
        }

        private void initActions()
        {
            // With a null DisabledActions, every action keeps the Enabled value it was given in
            // getActions.
            if (PrinterType.DisabledActions != null)
            {
                // For example, "bold;seriesInsert" gives the entries bold and seriesInsert. Bold
                // is then disabled, but Series stays enabled because its second key, seriesChange,
                // is not listed.
                String[] disabledActions = PrinterType.DisabledActions.Split(';');
                foreach (ActionWrapper action in Actions)
                {
                    // Headers have a null key and are skipped here, so they keep their Enabled
                    // value of false.
                    if (action.EditorStateField != null)
                    {
                        // Enabled is assigned for every keyed action, not only cleared, so an
                        // action whose keys are not all listed ends up true. Contains compares
                        // whole entries by exact ordinal equality, so case and any surrounding
                        // spaces must match. For example, "bold; italic" disables Bold but not
                        // Italic, because the second entry is " italic".
                        action.Enabled = !action.EditorStateField.Split(';').All(key => disabledActions.Contains(key));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the chosen file into memory and stores it as Base64 text together with its file
        /// name without the folder. If the dialog is cancelled, the model is left unchanged.
        /// </summary>
        public void LoadIcon()
        {
            OpenFileDialog openFileDialog1 = BuildOpenFileDialog();

            // ShowDialog returns a nullable bool, and comparing it with true treats a null result
            // the same as a cancel.
            if (openFileDialog1.ShowDialog() == true)
            {
                Stream myStream = openFileDialog1.OpenFile();
                byte[] bytes = new byte[(int)myStream.Length];
                myStream.Read(bytes, 0, (int)myStream.Length);
                // The model keeps the image only as text, so the icon no longer depends on the
                // file once this runs.
                PrinterType.Icon = Convert.ToBase64String(bytes);
                PrinterType.IconName = openFileDialog1.SafeFileName;
                // Icon and IconName change inside PrinterType rather than through a property of
                // this view model. RaisePropertiesChanged therefore notifies for all properties so
                // that bindings reading PrinterType reload it.
                this.RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Protected so that a derived class can call it. The filter shows one entry whose patterns
        /// are separated by semicolons after the bar, and the starting folder comes from
        /// FileManager.
        /// </summary>
        protected OpenFileDialog BuildOpenFileDialog()
        {
            return new OpenFileDialog()
            {
                Filter = "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png",
                InitialDirectory = FileManager.Instance.GetOpenPicturesDirectory()
            };
        }

        /// <summary>
        /// Clears both icon fields together, so no file name is left without image data after this
        /// call. It then raises notifications for all properties, in the same way as LoadIcon.
        /// </summary>
        public void DeleteIcon()
        {
            PrinterType.Icon = null;
            PrinterType.IconName = null;
            this.RaisePropertiesChanged();
        }
    }

    /// <summary>
    /// One node of the action tree, bound by the view. Each setter returns early when the value is
    /// unchanged, so PropertyChanged fires only on real changes, and the string properties compare
    /// by exact ordinal equality.
    /// </summary>
    public class ActionWrapper : INotifyPropertyChanged
    {
        private int id;
        private string name;
        private int parentID;
        private String editorStateField;
        private Boolean enabled;

        public int ID { get { return id; } set { if (value == id) return; id = value; OnPropertyChanged("ID"); } }
        public String Name { get { return name; } set { if (String.Equals(value, name, StringComparison.Ordinal)) return; name = value; OnPropertyChanged("Name"); } }
        public int ParentID { get { return parentID; } set { if (value == parentID) return; parentID = value; OnPropertyChanged("ParentID"); } }
        public String EditorStateField { get { return editorStateField; } set { if (String.Equals(value, editorStateField, StringComparison.Ordinal)) return; editorStateField = value; OnPropertyChanged("EditorStateField"); } }
        public Boolean Enabled { get { return enabled; } set { if (value == enabled) return; enabled = value; OnPropertyChanged("Enabled"); } }

        /// <summary>
        /// The field target puts NonSerialized on the event's backing field, so a formatter that
        /// honours the attribute leaves out the attached handlers when it serializes the object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Virtual, so a subclass can override how notifications are raised. When no handler is
        /// attached, nothing is raised.
        /// </summary>
        public virtual void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public ActionWrapper()
            : base()
        {
        }
    }
}
