/*
 * Bundles a WPF web browser, six dialog services and an editor state into one object whose
 * properties are all publicly settable, with no logic of its own.
 */
using CefSharp.Wpf;
using DevExpress.Mvvm;
using BrilaRix.Model.LabelEditor;

namespace BrilaRix.CommonUtils
{
    public class DataImportDialogParameters
    {
        /// <summary>
        /// Unlike every other property here, this one is not virtual, so a derived class cannot
        /// override it.
        /// </summary>
        public IWpfWebBrowser WebBrowser { get; set; }

        public virtual IDialogService SelectDatabaseDialogService { get; set; }

        public virtual IDialogService SQLServerDataImportDialogService { get; set; }

        public virtual IDialogService OracleDataImportDialogService { get; set; }

        public virtual IDialogService AccessDataImportDialogService { get; set; }

        public virtual IDialogService PdfDataImportDialogService { get; set; }

        public virtual IDialogService ImageDataImportDialogService { get; set; }

        public virtual EditorState EditorState { get; set; }
    }
}
