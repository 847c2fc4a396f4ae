/*
 * Backs a printer-selection dialog: it tracks the chosen print queue, keeps that printer's
 * PrintTicket and settings for the document, and then prints or previews the document's labels.
 * ShowPrintDialog wraps the dialog services, loads the queues and shows the dialog inside a
 * PrintSettings transaction. It then checks margins and two-sided media, and on success builds
 * PrintDialog and picks the PerformPrint action. Print uses that PrintDialog, or one passed in, to
 * collect and resolve input data and run PerformPrint. CreateDocumentBuilder turns range, copies,
 * collation, margins and feature offsets into a DocumentBuilder and its labels supplier.
 * _printTicket, SelectedPrinterName, _printerMargins, PrintFeatureDialogViewModel and LabelEditor
 * carry state between these steps.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Printer.Cab;
using BrilaRix.PrintDoc.Renderers;
using BrilaRix.Resources.Localization;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.PrintDoc.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Printing.Interop;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls;
    using Messages = BrilaRix.Resources.Localization.Messages;
    /// <summary>
    /// DevExpress generates a proxy for this POCO view model, so virtual properties raise change
    /// notifications and OnSelectedPrintQueueChanged runs whenever SelectedPrintQueue changes.
    /// </summary>
    [POCOViewModel]
    public class SelectPrinterDialogViewModel
    {
        /// <summary>
        /// Signature shared by OnPerformPrint and OnPerformPreview, so ShowPrintDialog can choose
        /// either one and Print calls it without knowing which.
        /// </summary>
        public delegate void PerformPrintDelegate(Document document, List<InputData> inputData, ProgressDialogViewModel progressDialogViewModel);

        /// <summary>
        /// Holds a name only after the printer's info has loaded in OnSelectedPrintQueueChanged,
        /// and is null after a null queue or an error. CreateDocumentBuilder passes it on with the
        /// ticket.
        /// </summary>
        protected string SelectedPrinterName;
        protected UICommand CancelCommand;
        protected UICommand PreviewCommand;
        protected UICommand AlignCommand;
        protected PrintFeatureDialogViewModel PrintFeatureDialogViewModel = null;
        private int _labelsNumber;
        /// <summary>
        /// Set to OnPerformPrint by the constructor. ShowPrintDialog clears it first and assigns
        /// print or preview only after every check passes.
        /// </summary>
        protected PerformPrintDelegate PerformPrint; 
        /// <summary>
        /// Exposed through the read-only PrintTicket property. It is written by queue changes,
        /// UpdatePrinterInfo, ResetPrinterInfo and Print's explicit dialog.
        /// </summary>
        private PrintTicket _printTicket;
        /// <summary>
        /// Created by the public constructor from the document. It is used only to build the cab
        /// printer's two-sided range supplier.
        /// </summary>
        private DoubleSidedGapMedia _doubleSidedGapMedia;

        /// <summary>
        /// Sets the size of the RangeLabelsSupplier buffer. It is also the largest label count that
        /// collated copies fetch once into a list and replay.
        /// </summary>
        private readonly int SuppliersBufferSize = 100;
        /// <summary>
        /// Printer top/left physical margins in px, stored by CheckMargins and subtracted from the
        /// builder's page margins in CreateDocumentBuilder.
        /// </summary>
        private Margins _printerMargins;
        protected PrinterUtil PrinterUtil = PrinterUtil.GetInstance();
        protected FormatUtils FormatUtils = FormatUtils.GetInstance();
        protected PrintSettings PrintSettings = PrintSettings.GetInstance();
        protected DocumentUtil DocumentUtil = DocumentUtil.GetInstance();
        protected TempFileUtil TempFileUtil = TempFileUtil.GetInstance();
        protected PrintDebugUtil PrintDebugUtil = PrintDebugUtil.GetInstance();

        /// <summary>
        /// The POCO proxy overrides this getter to return the service registered under this key, so
        /// the null body is only the base value.
        /// </summary>
        [ServiceProperty(Key = "PrintFeatureDialogService")]
        protected virtual IDialogService PrintFeatureDialogService
        {
            get { return null; }
        }

        protected IDialogService PrinterAlignDialogService
        {
            get;
            set;
        }

        protected IDialogService PrintDialogService
        {
            get;
            set;
        }

        protected IDialogService ResolvingInputsDialogService
        {
            get;
            set;
        }

        /// <summary>
        /// Stays unset until ShowPrintDialog passes all its checks or Print receives a dialog.
        /// Print does nothing while it is null.
        /// </summary>
        public PrintDialog PrintDialog { get; set; }

        public Action<string> ErrorHandler { get; set; }

        public UICommand OkCommand
        {
            get;
            private set;
        }

        public virtual Document Document
        {
            get;
            set;
        }

        public virtual bool PrintButtonEnabled
        {
            get
            {
                // Enabled only while a queue is selected. This matches the CanExecute rule of the
                // OK, Preview and Align commands.
                return SelectedPrintQueue != null;
            }
        }

        public AlignOptions AlignOptions
        {
            get; set;
        }

        public virtual bool IsValid
        {
            get;
            set;
        }

        public virtual bool PrintAllPages
        {
            get;
            set;
        }

        public virtual int RangeFrom
        {
            get;
            set;
        }

        public virtual int RangeTo
        {
            get;
            set;
        }

        public virtual bool SkipEmptyLabels
        {
            get;
            set;
        }

        public virtual bool OnPrintQueueChangedShouldUpdateDefaultPrinter
        {
            get;
            set;
        }

        public bool PrintAsImage { get; set; }
        public JsLabelEditorWrapper LabelEditor { get; set; }

        public virtual object PrinterStatus
        {
            get
            {
                // Asks PrinterUtil on every read. After a queue change, RaisePropertiesChanged
                // makes bindings read the new printer's state.
                return PrinterUtil.GetPrinterState(GetPrinterName(SelectedPrintQueue));
            }
        }

        public virtual int LabelsNumber
        {
            get
            {
                return _labelsNumber;
            }
            // Setting the label count also moves RangeTo to it. For example, the constructor's
            // 9999 gives a default range of 1 to 9999.
            set
            {
                _labelsNumber = value;
                RangeTo = value;
            }
        }

        public virtual bool Collation
        {
            get;
            set;
        }

        public virtual int NumberOfCopies
        {
            get;
            set;
        }

        public virtual PrintQueue SelectedPrintQueue
        {
            get;
            set;
        }

        public virtual PrintTicket PrintTicket
        {
            get 
            {
                return _printTicket;
            }
        }

        /// <summary>
        /// Defaults shared by both constructors through this(). Copies start at 1 and are collated,
        /// and queue changes update the stored default printer.
        /// </summary>
        protected SelectPrinterDialogViewModel()
        {
            PerformPrint = OnPerformPrint;
            NumberOfCopies = 1;
            Collation = true;
            OnPrintQueueChangedShouldUpdateDefaultPrinter = true;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SelectPrinterDialogViewModel"/> class for the specified document.
        /// </summary>
        public SelectPrinterDialogViewModel(Document document, IDialogService resolvingInputsDialogService) : this()
        {
            Document = document;
            ResolvingInputsDialogService = resolvingInputsDialogService;

            _doubleSidedGapMedia = new DoubleSidedGapMedia(document, true);

            // The UICommand arguments mark OK as the default button and Cancel as the cancel
            // button. Preview and Align are neither.
            OkCommand = new UICommand("_ok", Controls.Resources.OK, new DefaultDialogCommand()
            {
                CanExecuteHandler = () => SelectedPrintQueue != null 
            }, true, false);
            CancelCommand = new UICommand("_cancel", Controls.Resources.Cancel, null, false, true);
            PreviewCommand = new UICommand("_preview", Controls.Resources.Preview, new DefaultDialogCommand()
            {
                CanExecuteHandler = () => SelectedPrintQueue != null
            }, false, false);
            AlignCommand = new UICommand("_align", Controls.Resources.Align, new DefaultDialogCommand()
            {
                CanExecuteHandler = () => SelectedPrintQueue != null
            }, false, false);

            SkipEmptyLabels = true;
            PrintAllPages = true;
            RangeFrom = 1;
            // Runs after RangeFrom so that, through the LabelsNumber setter, RangeTo also becomes
            // 9999.
            LabelsNumber = 9999;
        }

        /// <summary>
        /// Copies the document's stored print offsets into a feature dialog model.
        /// </summary>
        protected void InitPrintOffsets(PrintFeatureDialogViewModel printFeatureDialogViewModel)
        {
            Margins docOffsets = PrinterUtil.GetPrintOffsets(Document);
            printFeatureDialogViewModel.Margins = docOffsets;
        }

        /// <summary>
        /// Called by the POCO proxy after SelectedPrintQueue changes. It resolves the queue's name,
        /// optionally stores it as the document's default printer, and loads that printer's ticket
        /// and print-as-image flag. The null-queue path clears the state and returns before
        /// RaisePropertiesChanged runs.
        /// </summary>
        public void OnSelectedPrintQueueChanged(PrintQueue oldValue)
        {
            PrintQueue queue = SelectedPrintQueue;

            if (queue == null)
            {
                _printTicket = null;
                SelectedPrinterName = null;
                return;
            }
            try
            {
                string selectedPrinterName = GetPrinterName(queue);

                string defPrinter = PrinterUtil.GetDefaultPrinter(Document);
                // Writes the default printer only when it differs, and only if the flag allows it.
                // Print also sets SelectedPrintQueue, so its dialog's printer becomes the default
                // the same way.
                if (OnPrintQueueChangedShouldUpdateDefaultPrinter && !string.Equals(defPrinter, selectedPrinterName))
                {
                    PrinterUtil.SetDefaultPrinter(Document, selectedPrinterName);
                }

                PrinterInfo info = PrinterUtil.GetPrinterInfo(Document, selectedPrinterName);
                _printTicket = info.PrintTicket;
                PrintAsImage = info.PrintAsImage;

                SelectedPrinterName = selectedPrinterName;
            }
            catch (Exception e)
            {
                // Any failure while loading printer info is shown to the user, and the ticket and
                // name are cleared, so CreateDocumentBuilder falls back to the document's stored
                // printer info.
                MessageBox.Show("Error encountered: " + e.Message);
                _printTicket = null;
                SelectedPrinterName = null;
            }
            // Refreshes every bound property at once, including PrinterStatus, PrintButtonEnabled
            // and PrintTicket, which have no setters of their own.
            RaisePropertiesChanged();
        }

        protected void RaisePropertiesChanged()
        {
            POCOViewModelExtensions.RaisePropertiesChanged(this);
        }

        /// <summary>
        /// Printers are identified by the queue's FullName throughout, for the default-printer
        /// lookup, the printer info and the ticket converter.
        /// </summary>
        public string GetPrinterName(PrintQueue queue)
        {
            if (queue == null)
            {
                return null;
            }

            return queue.FullName;
        }


        public List<PrintQueue> PrinterQueues { get; set; }

        /// <summary>
        /// Returns early when the system has no default queue, leaving PrinterQueues and the
        /// selection unchanged. If the document's stored default printer is not in the list, Find
        /// returns null, nothing is selected and OK stays disabled.
        /// </summary>
        protected void InitPrinterQueues()
        {
            if (PrinterUtil.GetDefaultPrintQueue() == null)
            {
                return;
            }

            string defPrinter = PrinterUtil.GetDefaultPrinter(Document);
            PrinterQueues = PrinterUtil.GetPrintQueues();
            SelectedPrintQueue = PrinterQueues.Find((q) => string.Equals(q.FullName, defPrinter));
        }

        /// <summary>
        /// Shows the native printer properties dialog for a DEVMODE buffer, by default the one
        /// converted from the current ticket.
        /// </summary>
        public void ShowPropertiesDialog(IntPtr hWnd, byte[] devMode = null, string printerName = null, bool runSeparateThread = true)
        {
            if (devMode == null)
            {
                devMode = GetDevMode();
            }

            // Pinned so the native dialog can write into the array at a fixed address. It is freed
            // in finally only after the thread has been joined, so the buffer stays pinned while
            // the dialog is open.
            GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
            try
            {
                if (printerName == null)
                {
                    printerName = GetPrinterName(SelectedPrintQueue);
                }
                
                // A nonzero result means the user accepted the dialog, and the edited devMode
                // bytes are saved through UpdatePrinterInfo.
                ThreadStart displayPrinterProperties = () =>
                {
                    int result = ShowPrinterPropertiesInternal(hWnd, handle, printerName);
                    if (result != 0)
                    {
                        UpdatePrinterInfo(devMode, printerName);
                    }
                };

                if (runSeparateThread)
                {
                    // The dialog runs on its own thread, but Join blocks the caller until it
                    // closes, so the call stays synchronous in both modes.
                    Thread thread = new Thread(displayPrinterProperties);
                    thread.Start();
                    thread.Join();
                }
                else
                {
                    displayPrinterProperties();
                }
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Loads the stored info for the printer, applies the current PrintAsImage and, if given,
        /// the new devMode, then takes its ticket and saves it. With a null devMode, as
        /// ShowPrintDialog passes, the stored devMode is kept. Errors are only reported.
        /// </summary>
        protected void UpdatePrinterInfo(byte[] devMode, string printerName)
        {
            try
            {
                PrinterInfo printerInfo = PrinterUtil.GetPrinterInfo(Document, printerName);
                printerInfo.PrintAsImage = PrintAsImage;
                if (devMode != null)
                {
                    printerInfo.DevMode = devMode;
                }
                
                _printTicket = printerInfo.PrintTicket;
                PrinterUtil.SetPrinterInfo(Document, printerInfo);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error");
            }
        }


        /// <summary>
        /// Unlike UpdatePrinterInfo, it builds fresh printer info from the given devMode instead of
        /// loading the stored one, saves it, and only then reads its ticket.
        /// </summary>
        public void ResetPrinterInfo(byte[] devMode, string printerName)
        {
            try
            {
                PrinterInfo printerInfo = new PrinterInfo(printerName, devMode);
                printerInfo.PrintAsImage = PrintAsImage;
                PrinterUtil.SetPrinterInfo(Document, printerInfo);
                _printTicket = printerInfo.PrintTicket;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error");
            }
        }

        /// <summary>
        /// Needs a pinned handle, since AddrOfPinnedObject is valid only for pinned GCHandles.
        /// </summary>
        protected int ShowPrinterPropertiesInternal(IntPtr hWnd, GCHandle handle, string printerName)
        {
            return GdiFunctions.ShowPrinterProperties(printerName, handle.AddrOfPinnedObject(), hWnd, true);
        }

        /// <summary>
        /// Converts the current ticket to a user-default DEVMODE for the selected printer and
        /// returns its own copy of the bytes.
        /// </summary>
        public byte[] GetDevMode()
        {
            PrintTicket printTicket = PrintTicket;
            byte[] dest = CreatePrintTicketConverter().ConvertPrintTicketToDevMode(printTicket, BaseDevModeType.UserDefault);
            byte[] result = new byte[dest.Length];
            Array.Copy(dest, result, dest.Length);
            return result;
        }

        protected virtual PrintTicketConverter CreatePrintTicketConverter()
        {
            return new PrintTicketConverter(GetPrinterName(SelectedPrintQueue), PrintTicketConverter.MaxPrintSchemaVersion);
        }

        /// <summary>
        /// Replaces Document with a generated alignment document and shows the alignment dialog
        /// with this model. Every AlignOptions change rebuilds that preview. On OK it rebuilds the
        /// document for printing and clears LabelEditor, so Print uses the document's labels
        /// directly and InitLabelsSupplier sets no supplier. On cancel AlignOptions goes back to
        /// null, so FeatureEx stops rebuilding.
        /// </summary>
        public bool Align()
        {
            AlignOptions = new AlignOptions();
            // The format is captured once, so rebuilds keep the original format even though
            // Document is replaced on each change.
            Format format = Document.Format;
            ((System.ComponentModel.INotifyPropertyChanged)AlignOptions).PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs args) =>
            {
                Document = CreateDocument(AlignOptions, format, Document.Offsets, false);
            };
            Document = CreateDocument(AlignOptions, format, Document.Offsets, false);

            var okCommand = new UICommand("_ok", Controls.Resources.OK, null, false, false);
            var cancelCommand = new UICommand("_cancel", Controls.Resources.Cancel, null, false, false);
            UICommand result = PrinterAlignDialogService.ShowDialog(new UICommand[] { okCommand, cancelCommand }, "Print Alignment", this);
            if (okCommand == result)
            {
                Document = CreateDocument(AlignOptions, format, Document.Offsets, true);
                LabelEditor = null;
                return true;
            }
            AlignOptions = null;
            return false;
        }

        /// <summary>
        /// Builds a document from the align builder's labels for the given mode. forPrint is false
        /// for the on-screen preview and true for the document that is printed.
        /// </summary>
        protected Document CreateDocument(AlignOptions alignOptions, Format format, Margins offsets, bool forPrint)
        {
            AlignLabelsBuilder builder = CreateLabelsBuilder();
            builder.Format = format;
            builder.AlignMode = alignOptions.AlignMode;
            return new Document
            {
                Name = format.Name,
                Format = format,
                Labels = builder.GetLabels(forPrint),
                Offsets = offsets
            };
        }

        protected AlignLabelsBuilder CreateLabelsBuilder()
        {
            return new AlignLabelsBuilder();
        }

        /// <summary>
        /// Returns true only when the caller should go on to Print. False means cancel, no labels,
        /// no printers, a rejected margin or single-sided warning, or a cancelled alignment.
        /// </summary>
        public bool ShowPrintDialog(IDialogService selectPrinterDialogService, 
            IDialogService printDialogService, IDialogService printerAlignDialogService)
        {
            // The wrappers capture the dispatcher of the calling thread for the print preview and
            // alignment dialogs shown later.
            PrintDialogService = new DispatcherIDialogService(printDialogService, Dispatcher.CurrentDispatcher);
            PrinterAlignDialogService = new DispatcherIDialogService(printerAlignDialogService, Dispatcher.CurrentDispatcher);
            // Cleared so that an early return leaves no print action from an earlier call.
            PerformPrint = null;

            if (Document.Labels == null || Document.Labels.Count == 0 || !PrinterUtil.HasPrinters())
            {
                return false;
            }

            // Printer setting changes made while the dialog is open belong to one transaction.
            // Cancel marks it rollback-only, and finally commits on every path.
            PrintSettings.BeginTransaction();
            UICommand result;
            try
            {
                InitPrinterQueues();

                List<UICommand> commands = new List<UICommand> { OkCommand, AlignCommand, CancelCommand };
                SortedDictionary<string, string> debugOptions = PrintDebugUtil.GetDebugOptions(Document);
                if (PrintDebugUtil.IsPrintPreviewEnabled(debugOptions))
                {
                    // Index 2 places Preview between Align and Cancel.
                    commands.Insert(2, PreviewCommand);
                }

                result = selectPrinterDialogService.ShowDialog(commands, Controls.Resources.Print  + " - " + Document.Name, this);
                // A null result, Cancel, or an Align that the user cancels all abort. An accepted
                // Align continues with result still equal to AlignCommand, so PerformPrint later
                // becomes the preview.
                if (result == null || CancelCommand == result ||
                    (AlignCommand == result && !Align()))
                {
                    PrintDialog = null;
                    PrintSettings.SetRollbackOnly();

                    return false;
                }

                // Saves the selected printer's info with the current PrintAsImage flag and
                // refreshes the ticket while the transaction is still open.
                if (SelectedPrintQueue != null)
                {
                    UpdatePrinterInfo(null, GetPrinterName(SelectedPrintQueue));
                }
            }
            finally
            {
                PrintSettings.CommitTransaction();
            }

            if (OkCommand == result || PreviewCommand == result)
            {
                // For OK or Preview with no labels, it returns true before PrintDialog and
                // PerformPrint are set up.
                if (Document.Labels.Count == 0)
                {
                    return true;
                }
            }

            PrintDialog = new PrintDialog()
            {
                PrintQueue = SelectedPrintQueue,
                PrintTicket = PrintTicket
            };
           
            BrilaRix.Model.Size format = FormatUtils.GetPageSizeWpfPt(Document.Format);
            // Physical margins come in the document's unit. CheckMargins converts them to px
            // before comparing.
            Margins physicalMargins = PrinterUtil.GetPhysicalMargins(SelectedPrintQueue, PrintTicket, Document.Format.Unit);

            if (!CheckMargins(physicalMargins))
            {
                return false;
            }

            // On a two-sided cab printer, a single-sided job or a single-sided format needs
            // confirmation. Cancelling that warning aborts.
            if (DoubleSidedGapMedia.IsTwoSidedCabPrinter(Document))
            {
                if (!Document.TwoSidedPrint || DoubleSidedGapMedia.SingleSidedFormat(Document.Format.Name))
                {
                    if (!CheckLowerHeadDisabled())
                        return false;
                }
            }

            // Sets the page media size to the format's size from FormatUtils. This changes the
            // ticket shared with PrintDialog.
            PrintDialog.PrintTicket.PageMediaSize = new PageMediaSize(format.Width, format.Height);
            // OK prints directly. Preview, and an accepted Align, open the preview dialog.
            PerformPrint = OkCommand == result ? OnPerformPrint : (PerformPrintDelegate)OnPerformPreview;

            return true;
        }

        /// <summary>
        /// Virtual so the message prompts can be replaced, for example to answer them
        /// automatically.
        /// </summary>
        protected virtual MessageBoxResult ShowMessage(string messageBoxText, string caption, MessageBoxButton boxButton)
        {
            return MessageBox.Show(messageBoxText, caption, boxButton); 
        }

        private bool CheckLowerHeadDisabled()
        {
            if (ShowMessage(Messages.Resources.SingleSidedConfirmation, Controls.Resources.Warning, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts the printer's top and left physical margins to px and compares them with the
        /// document's effective margins. For each margin smaller than the printer's, it asks
        /// Yes/No, and any answer but Yes aborts. For example, if the format's top is below the
        /// printer's top, one prompt is shown, and Yes continues. Only top and left are checked.
        /// </summary>
        protected virtual bool CheckMargins(Margins physicalMargins)
        {
            double printerMarginTop = MeasureUtil.GetInstance().ConvertMeasure(physicalMargins.Top, Document.Format.Unit, "px");
            double printerMarginLeft = MeasureUtil.GetInstance().ConvertMeasure(physicalMargins.Left, Document.Format.Unit, "px");

            Margins margins = PrinterUtil.EffectiveMargins(Document);

            if (margins.Top < printerMarginTop)
                if (ShowMessage(Messages.Resources.FormatMarginTopLessThanPrintersMarginTop, Controls.Resources.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return false;
            if (margins.Left < printerMarginLeft)
                if (ShowMessage(Messages.Resources.FormatMarginLewftLessThanPrintersMarginLeft, Controls.Resources.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return false;

            // The printer's margins are subtracted from the printed copy's page margins
            // (CreateDocumentBuilder), so the format's own margins stay as they are.
            _printerMargins = new Margins { Top = (float) printerMarginTop, Left = (float) printerMarginLeft };
            return true;
        }

        /// <summary>
        /// Uses a passed dialog or the one ShowPrintDialog built. It resolves input fields, builds
        /// the print document and runs PerformPrint. Errors are shown instead of thrown, and the
        /// progress dialog is closed in every case.
        /// </summary>
        public void Print(PrintDialog printDialog = null, ProgressDialogViewModel progressDialogViewModel = null)
        {
            try
            {
                Document document = Document;

                if (printDialog != null)
                {
                    PrintDialog = printDialog;
                    // The queue is set first because its change handler loads that printer's
                    // stored ticket. The next line then replaces it with the dialog's own ticket.
                    SelectedPrintQueue = printDialog.PrintQueue;
                    _printTicket = printDialog.PrintTicket;
                }
                
                if (PrintDialog != null)
                {
                    ResolvingInputsViewModel resolvingInputs = ViewModelSource.Create<ResolvingInputsViewModel>();
                    resolvingInputs.PrintDialog = PrintDialog;
                    InputDataCollector collector = _CreateCollector(document);
                    collector.Collect(document);
                    // Only top-level inputs (no Parent) are offered for resolving. The full
                    // collected list still goes to PerformPrint.
                    resolvingInputs.InitInputs(collector.Data.Where(x => x.Parent == null).ToList());

                    if (resolvingInputs.HasForResolve())
                    {
                        string message = Controls.Resources.InputField;
                        ResolvingInputsDialogService.ShowDialog(null, message, resolvingInputs); 
                        // A cancelled input dialog ends printing silently. The finally block still
                        // closes the progress dialog.
                        if (resolvingInputs.Canceled)
                        {
                            return;
                        }
                    }

                    if (LabelEditor != null)
                    {
                        document = GetDocumentForPrint(document, collector.Data, progressDialogViewModel);
                    }
                    if (document.Labels == null || document.Labels.Count == 0)
                    {
                        MessageBox.Show(string.Format("There are no labels to print in the {0} document.", document.Name));
                        return;
                    }
                    try
                    {
                        // Temp file watching covers the print, and cleanup runs even when printing
                        // throws.
                        TempFileUtil.StartWatchTempFiles();
                        PerformPrint(document, collector.Data, progressDialogViewModel);
                    }
                    finally
                    {
                        TempFileUtil.CleanupWatchingFiles();
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                if (progressDialogViewModel != null)
                {
                    progressDialogViewModel.Close();
                }
            }
        }

        /// <summary>
        /// Returns the document unchanged. Print calls it only while LabelEditor is set.
        /// </summary>
        protected Document GetDocumentForPrint(Document document, List<InputData> data, ProgressDialogViewModel progressDialogViewModel)
        {
            return document;                                              
        }

        /// <summary>
        /// Virtual factory for the input collector.
        /// </summary>
        public virtual InputDataCollector _CreateCollector(Document document)
        {
            return new InputDataCollector(document);
        }

        /// <summary>
        /// The builder is disposed once Print returns.
        /// </summary>
        protected void OnPerformPrint(Document document, List<InputData> inputData, ProgressDialogViewModel progressDialogView)
        {
            using (DocumentBuilder docBuilder = CreateDocumentBuilder(document, inputData, progressDialogView))
            {
                docBuilder.Print();
            }
        }

        /// <summary>
        /// The preview dialog runs while the builder is alive, and the using block disposes it only
        /// after the dialog closes. The dialog's Print command is handled by PrintDialogViewModel.
        /// </summary>
        protected void OnPerformPreview(Document document, List<InputData> inputData, ProgressDialogViewModel progressDialogView)
        {
            using (DocumentBuilder docBuilder = CreateDocumentBuilder(document, inputData, progressDialogView))
            {
                PrintDialogViewModel vm = ViewModelSource.Create<PrintDialogViewModel>(() => new PrintDialogViewModel(docBuilder, PrintDialog));

                var printCommand = new UICommand("_ok", Controls.Resources.Print, vm, true, false);
                List<UICommand> commands = new List<UICommand> { printCommand, CancelCommand };
                string caption = Controls.Resources.PrintDocument;
                PrintDialogService.ShowDialog(commands, caption, vm);
            }
        }

        /// <summary>
        /// Without a ticket, for example after a failed queue load, the document's stored printer
        /// info supplies both ticket and printer name. The builder then gets the printer-margin
        /// adjustment, the feature start row and column, copies, collation, the label range and the
        /// labels supplier.
        /// </summary>
        protected DocumentBuilder CreateDocumentBuilder(Document document, List<InputData> inputData, ProgressDialogViewModel progressDialogView)
        {
            PrintTicket printTicket = PrintTicket;
            string printerName = SelectedPrinterName;
            if (printTicket == null)
            {
                PrinterInfo printerInfo = PrinterUtil.GetPrinterInfo(document);
                printTicket = printerInfo.PrintTicket;
                printerName = printerInfo.PrinterName;
            }
            DocumentBuilder docBuilder = new DocumentBuilder(document, printTicket, printerName);
            Margins copyMargins = docBuilder.Document.Format.Page.Margins;
            // Example: a copy top margin of 5 and a printer top of 3 leave 2. Nothing is
            // subtracted until CheckMargins has run.
            if (_printerMargins != null && copyMargins != null)
            {
                copyMargins.Top -= _printerMargins.Top;
                copyMargins.Left -= _printerMargins.Left;
            }
            // Start row and column apply only after the feature dialog has been accepted at least
            // once.
            if (PrintFeatureDialogViewModel != null)
            {
                docBuilder.StartRow = PrintFeatureDialogViewModel.OffsetRow;
                docBuilder.StartColumn = PrintFeatureDialogViewModel.OffsetColumn;
            }
            docBuilder.Collation = Collation;
            docBuilder.NumberOfCopies = NumberOfCopies;
            docBuilder.PrintAsImage = PrintAsImage;
            docBuilder.ReportError = ErrorHandler;

            // Print-all overwrites the user's range with 1..LabelsNumber, so later reads of
            // RangeFrom and RangeTo see the full range.
            if (PrintAllPages)
            {
                RangeFrom = 1;
                RangeTo = LabelsNumber;
            }
            docBuilder.PrintFromLabel = RangeFrom;
            docBuilder.PrintToLabel = RangeTo;

            InputData[] inputDataArray = inputData.ToArray();
            InitLabelsSupplier(document, progressDialogView, docBuilder, inputDataArray);
            return docBuilder;
        }

        /// <summary>
        /// Without a LabelEditor the builder keeps the document's own labels. Otherwise a supplier
        /// pulls labels from the editor for the range, whose count is RangeTo - RangeFrom + 1; for
        /// example 5..12 gives 8.
        /// </summary>
        protected void InitLabelsSupplier(Document document, ProgressDialogViewModel progressDialogView, DocumentBuilder documentBuilder, InputData[] inputDataArray)
        {
            if (LabelEditor == null)
            {
                return;
            }

            int count = RangeTo - RangeFrom + 1;

            // A two-sided cab printer starts at label 0 with no paddings and no progress model,
            // whatever RangeFrom is.
            if (DoubleSidedGapMedia.IsTwoSidedCabPrinter(Document))
            {
                documentBuilder.LabelsSupplier = CreateLabelSupplier(null, inputDataArray, 0, count, 0);
                return;
            }

            if (document.TwoSidedPrint)
            {
                documentBuilder.LabelsSupplier = CreateTwoSidedLabelsSupplier(progressDialogView, inputDataArray);
            }
            else
            {
                int paddings = documentBuilder.Paddings;
                // The zero-based start is RangeFrom - 1. The builder's paddings are added to the
                // supplier.
                documentBuilder.LabelsSupplier = CreateLabelSupplier(progressDialogView, inputDataArray, RangeFrom - 1, count, paddings);
            }
        }

        /// <summary>
        /// Splits the range into two equal halves, fronts first and backs after them. Example:
        /// range 3..10 gives start 2, count 8 and half 4, so fronts are labels 2..5 and backs 6..9.
        /// With 2 copies the total is 16. An odd count throws.
        /// </summary>
        protected TwoSidedRangeLabelsSupplier CreateTwoSidedLabelsSupplier(ProgressDialogViewModel progressDialogView, InputData[] inputDataArray)
        {
            int startIndex = RangeFrom - 1;
            int count = RangeTo - RangeFrom + 1;

            if (count % 2 != 0)
            {
                throw new InvalidOperationException("count of labels should be even");
            }

            int halfCount = count / 2;

            ILabelsSupplier frontLabels = CreateLabelSupplier(null, inputDataArray, startIndex, halfCount);
            ILabelsSupplier backLabels = CreateLabelSupplier(null, inputDataArray, startIndex + halfCount, halfCount);
            return new TwoSidedRangeLabelsSupplier(count * NumberOfCopies, frontLabels, backLabels)
            {
                ProgressDialogViewModel = progressDialogView,
            };
        }

        /// <summary>
        /// Picks the range supplier factory and wraps it for copies. One copy uses the range
        /// supplier directly. Collated copies call the factory per copy, and uncollated copies wrap
        /// a single supplier with the copy count.
        /// </summary>
        protected ILabelsSupplier CreateLabelSupplier(ProgressDialogViewModel progressDialogView, InputData[] inputDataArray, int startLabel, int count, int paddings = 0)
        {
            ILabelsSupplier result = null;
            Func<ILabelsSupplier> rangeSupplierFactory;

            if (Document.TwoSidedPrint && DoubleSidedGapMedia.IsTwoSidedCabPrinter(Document))
            {
                // This branch needs both a two-sided document and a cab printer. The count is
                // passed twice, and the skip-empty flag and LabelEditor go with it.
                rangeSupplierFactory = _doubleSidedGapMedia.GetRangeSupplierFactoryCab(progressDialogView, inputDataArray, startLabel, count, paddings, LabelEditor, count, SkipEmptyLabels);
            }
            else
            {
                rangeSupplierFactory = GetRangeSupplierFactory(progressDialogView, inputDataArray, startLabel, count, paddings);
            }

            if (NumberOfCopies > 1)
            {
                if (Collation)
                {
                    // Small collated jobs fetch their labels once and replay the same list for
                    // each copy. For example, count 40 with paddings 2 fetches 42 labels once.
                    // Larger jobs rebuild a range supplier for each copy.
                    if (count <= SuppliersBufferSize)
                    {
                        List<BrilaRix.Model.Label> labels = rangeSupplierFactory().GetLabels(count + paddings);
                        rangeSupplierFactory = () => new ListSupplier(labels);
                    }
                    result = new CollatedMultipleCopiesLabelsSupplier(rangeSupplierFactory, NumberOfCopies);
                }
                else
                {
                    result = new UncollatedMultipleCopiesSupplier(rangeSupplierFactory(), NumberOfCopies, paddings);
                }
            }
            else
            {
                result = rangeSupplierFactory();
            }
            return result;
        }

        /// <summary>
        /// Each call of the returned factory builds a new buffered range supplier. Its actualizer
        /// asks LabelEditor for labels labelIndex through labelIndex + labelsCount - 1 and appends
        /// them to the result. For example, index 100 with count 100 requests labels 100..199.
        /// </summary>
        protected Func<ILabelsSupplier> GetRangeSupplierFactory(ProgressDialogViewModel progressDialogView, InputData[] inputDataArray, int startLabel, int count, int paddings)
        {
            return () => new RangeLabelsSupplier(startLabel, count, SuppliersBufferSize, 
            new LabelActualizer(
                (doc, labelIndex, labelsCount, resultLabel) =>
                {
                    // LabelEditor is read when the label batch is produced, not when the factory
                    // is created.
                    Document document = LabelEditor.GetDocumentForPrint(inputDataArray, SkipEmptyLabels, labelIndex, labelIndex + labelsCount - 1);

                    resultLabel.AddRange(document.Labels);
                    return doc;
                }), paddings)
            {
                ProgressDialogViewModel = progressDialogView
            };
        }

        /// <summary>
        /// Uses the service injected by the POCO proxy.
        /// </summary>
        public void Feature()
        {
            FeatureEx(PrintFeatureDialogService);
        }

        /// <summary>
        /// Edits a clone of the last accepted feature settings, so a cancel leaves them as they
        /// were. On first use it starts from the document's layout, offsets and format. Two-sided
        /// documents cannot change the start column. An exception from the dialog counts as cancel.
        /// </summary>
        public void FeatureEx(IDialogService printFeatureDialogService)
        {
            Margins docOffsets = PrinterUtil.GetPrintOffsets(Document);

            PrintFeatureDialogViewModel featureDialogViewModel = PrintFeatureDialogViewModel != null
                ? PrintFeatureDialogViewModel.Clone()
                : ViewModelSource.Create(() => new PrintFeatureDialogViewModel
                {
                    PageLayout = Document.Format.Page.Layout,
                    Margins = docOffsets,
                    DocumentFormat = Document.Format
                });

            if (Document.TwoSidedPrint)
            {
                featureDialogViewModel.StartColumnIsEnabled = false;
            }
            var okCommand = new UICommand("_ok", Controls.Resources.OK, featureDialogViewModel, true, false);
            var cancelCommand = new UICommand
            {
                Id = MessageBoxResult.Cancel,
                Caption = Controls.Resources.Cancel,
                IsCancel = true,
                IsDefault = false
            };
            UICommand result;
            try
            {
                result = printFeatureDialogService.ShowDialog(new UICommand[] { okCommand, cancelCommand },"Feature", featureDialogViewModel);
            }
            catch
            {
                result = cancelCommand;
            }
            if (okCommand == result)
            {
                PrintFeatureDialogViewModel = featureDialogViewModel;
                // Accepting stores the edited model for later builders and saves its offsets.
                // SaveOffsets is passed to PrinterUtil. If an alignment is active, the alignment
                // document is rebuilt for printing.
                PrinterUtil.SetPrintOffsets(Document, PrintFeatureDialogViewModel.Margins, PrintFeatureDialogViewModel.SaveOffsets);
                if (AlignOptions != null)
                {
                    Document = CreateDocument(AlignOptions, Document.Format, Document.Offsets, true);
                }
            }
        }
    }
}
