/*
 * Adapts a document series for editing and chooses its starting style and offered font list from
 * the document's printer type. The two embosser types get the format's decoration font, a short
 * fixed list and no decoration; any other named type gets the regular list. When an editor is
 * supplied, its italic, underline and bold state is copied into the series style. FillWithContent
 * then attaches the series to a document as its only one.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Converters;
using BrilaRix.Model.LabelNs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class SeriesViewModel : AbstractSeriesViewModel, IDataGenerator
    {
        public virtual bool IsDecorationEnabled { get; set; }

        private string _printerTypeName;
        /// <summary>
        /// The list offered for any named printer type other than the two embossers.
        /// </summary>
        public List<string> _regularFonts = new List<string>() { "6", "7", "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72", "144", "256" };

        public SeriesViewModel(LabelEditorViewModel labelEditorViewModel, Model.DocumentNs.Series series, int cellCnt, bool isAcrossTableEnebled)
            : base(labelEditorViewModel, series, cellCnt, isAcrossTableEnebled) 
        {
            // Null when no editor is given.
            _printerTypeName = labelEditorViewModel?.SelectedDocument.Format.PrinterType.Name;
            IsDecorationEnabled = !IsEmbosser(_printerTypeName);
            // Runs before the null check below; a null editor gives a null type name, for which
            // IsEmbosser is false, so this block is skipped then.
            if (IsEmbosser(_printerTypeName))
            {
                Series.Style.FontFamily = labelEditorViewModel.SelectedDocument.Format.Decoration.Font.Name;
                Series.Style.FontSize = labelEditorViewModel.SelectedDocument.Format.Decoration.Font.Size;
            }
            // The assistant's serialization page makes a series with no editor behind it; it keeps
            // the default style.
            if (labelEditorViewModel == null)
            {
                return;
            }
            // The ConvertBack calls turn the editor's toggle states into the style strings the
            // series stores.
            Series.Style.FontStyle = (string)new BooleanItalicToStringConverter().ConvertBack(labelEditorViewModel.EditorState.Italic.Value, null, null, null);
            Series.Style.TextDecoration = (string)new BooleanUnderlineToStringConverter().ConvertBack(labelEditorViewModel.EditorState.Underline.Value, null, null, null);
            Series.Style.FontWeight = (string)new BooleanBoldToStringConverter().ConvertBack(labelEditorViewModel.EditorState.Bold.Value, null, null, null);
        }

        private static bool IsEmbosser(string printerType) {
            // Exact, case-sensitive match against the two embosser names.
            return new[] { "PES 197 / PES 197E", "PES 400" }.Contains(printerType);
        }

        public void LoadedEvent()
        {
            // A Uid is assigned in FillWithContent, so a series without one opens the record
            // editor on load.
            if (Series.Uid == null)
            {
                EditSerializationRecord();
            }
        }

        /// <summary>
        /// Replaces the document's series list with this series alone, as Uid "1" at label index 0,
        /// and returns the same document instance.
        /// </summary>
        public BrilaRix.Model.Document FillWithContent(BrilaRix.Model.Document document)
        {
            Series.Uid = "1";
            Series.LabelIdx = 0;
            document.Series = new List<Model.DocumentNs.Series> {Series};
            return document;
        }

        ObservableCollection<string> _availableFonts;
        public ObservableCollection<string> AvailableFonts
        {
            get {
                // Built on first access for the printer type and then cached; with no type name a
                // new empty collection is returned each time and nothing is cached. A value set
                // through the setter is returned for any named type, whatever it holds.
                if (!String.IsNullOrEmpty(_printerTypeName))
                {

                    switch (_printerTypeName)
                    {
                        case "PES 197 / PES 197E":
                            return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(new List<string> { "13"}));
                        case "PES 400":
                            return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(new List<string> { "9", "13" }));
                        default:
                            return _availableFonts ?? (_availableFonts = new ObservableCollection<string>(_regularFonts));
                    }
                }
                else
                {
                    return new ObservableCollection<string>(new List<string>());
                }
            }
            set { _availableFonts = value; }
        }
    }
}
