/*
 * Backs a print dialog and also serves as its print command: the page-range text is validated
 * through IDataErrorInfo and printing is enabled only while it is valid. Under the DevExpress POCO
 * convention, changes to PrintAllPages or PagesRange rerun Validate, which rebuilds the error map
 * and sets IsValid; the IsValid callback then raises CanExecuteChanged so bound controls re-query
 * CanExecute. Execute prints through the DocumentBuilder passed to the constructor.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Native;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using System.Printing;
using BrilaRix.PrintDoc;
using BrilaRix.Model;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class PrintDialogViewModel : IDataErrorInfo, ICommand
    {
        public PrintOffset PrintOffset { get; set; }

        public PrintTicket PrintTicket { get; set; }

        public PrintDialog PrintDialog { get; set; }

        /// <summary>
        /// Starts false and becomes true only when Validate finds no errors, so the command stays
        /// disabled until validation has run.
        /// </summary>
        public virtual bool IsValid { get; set; }


        #region Fields/Properties

        private const string PagesRangePropertyName = "PagesRange";
        private DocumentBuilder _documentBuilder;

        public virtual bool PrintAllPages { get; set; }
        public virtual string PagesRange { get; set; }

        public DocumentBuilder DocumentBuilder
        {
            get { return _documentBuilder; }
        }

        #endregion

        #region Constructor

        public PrintDialogViewModel()
        {
            PrintAllPages = true;
        }

        /// <summary>
        /// Chains to the default constructor so PrintAllPages starts true, then takes the print
        /// ticket from the given dialog.
        /// </summary>
        public PrintDialogViewModel(DocumentBuilder documentBuilder, PrintDialog printDlg)
            : this()
        {
            _documentBuilder = documentBuilder;
            PrintTicket = printDlg.PrintTicket;
            PrintDialog = printDlg;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Accepts one or more items, each a number or number-dash-number range, each optionally
        /// followed by a comma: "1,2,3-5" and "1," match; "1, 2", "3-" and an empty string do not.
        /// A range's start is not checked against its end.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex _pageRangeRegex = new Regex("^(((([0-9]+){1}-([0-9]+){1})|([0-9]+)){1},?)+$");

        private readonly StringBuilder _validationErrors = new StringBuilder();
        private readonly Dictionary<string, string> _propertyErrors = new Dictionary<string, string>();

        /// <summary>
        /// Returns the stored error for the property, or null when it has none.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                string errorMessage;
                _propertyErrors.TryGetValue(columnName, out errorMessage);
                return errorMessage;
            }
        }

        /// <summary>
        /// Adds an error only when a custom range is in use; a null range counts as invalid then.
        /// </summary>
        protected void ValidatePagesRange()
        {
            if (PrintAllPages)
                return;
            if ((PagesRange == null) || !_pageRangeRegex.IsMatch(PagesRange))
            {
                const string error = "Doesn't match pattern. e.g. 1,2,3-5,6-8";
                _propertyErrors[PagesRangePropertyName] = error;
            }
        }

        public string Error
        {
            get { return _validationErrors.ToString(); }
        }

        #endregion

        #region Property Changed

        /// <summary>
        /// Turning PrintAllPages on clears a typed range, and that change reruns Validate through
        /// OnPagesRangeChanged; in every other case validation runs here.
        /// </summary>
        public void OnPrintAllPagesChanged(bool oldValue)
        {
            if (PrintAllPages && PagesRange != null)
            {
                PagesRange = null;
            }
            else
            {
                Validate();
            }
        }

        public void OnPagesRangeChanged(string oldValue)
        {
            Validate();
        }

        public void OnIsValidChanged(bool oldValue)
        {
            RaiseCanExecuteChanged();
        }


        #endregion

        #region Validate

        public bool CanExecute(object parameter)
        {
            return IsValid;
        }

        protected void Validate()
        {
            _validationErrors.Clear();
            _propertyErrors.Clear();
            ValidatePagesRange();

            // Each error becomes one "name: message" line, so Error is empty exactly when the map
            // is.
            _propertyErrors.ForEach(entry => _validationErrors.Append(entry.Key).Append(": ").Append(entry.Value).Append("\n"));
            IsValid = _validationErrors.Length == 0;
        }
        #endregion

        #region Update CanExecute

        public event EventHandler CanExecuteChanged;

        protected void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                // Raised with null event args.
                CanExecuteChanged(this, null);
            }
        }

        #endregion

        #region Execute

        public void Execute(object parameter)
        {
            // Rechecks validity so a direct call cannot print while the range is rejected.
            if (CanExecute(this))
            {
                DocumentBuilder.Print();
            }
        }
        #endregion
    }
}
