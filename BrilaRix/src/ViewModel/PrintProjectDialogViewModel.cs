/*
 * Backs a project print dialog that shows one DocumentRow per project document, each holding a
 * cloned document, a selection flag and a chosen printer. The constructor clones every document
 * and wires each row to report overall validity to a callback. It then picks a starting printer
 * for each row and sorts the rows by format name. Print walks the rows, updates a
 * ProgressDialogViewModel and warns when consecutive printed rows share a printer but differ in
 * format. It sends embosser rows to EmbossingPrinterDialogViewModel and the rest to
 * SelectPrinterDialogViewModel. OnPrinterProperties syncs the row's printer, then shows the
 * properties dialog on a separate thread and waits for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.PrintDoc;
using BrilaRix.Runtime.Collections;
using BrilaRix.Runtime.Serialization;

using ControlsResources = BrilaRix.Resources.Localization.Controls.Resources;
using MessagesResources = BrilaRix.Resources.Localization.Messages.Resources;

namespace BrilaRix.ViewModel
{
  /// <summary>
  /// A bindable row that raises PropertyChanged by property name whenever a value actually changes.
  /// </summary>
  public class DocumentRow : INotifyPropertyChanged
  {
    private string _printerName;
    private bool _isSelectedForPrinting;
    private Document _document;

    public bool IsSelectedForPrinting
    {
      get
      {
        return _isSelectedForPrinting;
      }

      set
      {
        // Returning early on an unchanged value keeps the validity callback from firing without
        // need.
        if (_isSelectedForPrinting == value)
        {
          return;
        }

        _isSelectedForPrinting = value;

        OnPropertyChanged("IsSelectedForPrinting");
      }
    }

    public Document Document
    {
      get
      {
        return _document;
      }

      set
      {
        if (_document == value)
        {
          return;
        }

        _document = value;

        // Printers is computed from Document, so listeners are told that it changed too.
        OnPropertyChanged("Printers");
        OnPropertyChanged("Document");
      }
    }

    /// <summary>
    /// A new collection is built on every read, so Document must be set first. Embosser formats
    /// list serial port names, and all other formats list the full names of print queues.
    /// </summary>
    public ObservableCollectionEx<string> Printers
    {
      get
      {
        if (PrintProjectDialogViewModel.IsEmbosser(Document.Format.PrinterType.Name))
        {
          return new ObservableCollectionEx<string>(System.IO.Ports.SerialPort.GetPortNames());
        }

        return new ObservableCollectionEx<string>(PrinterUtil.GetPrintQueues().Select(x => x.FullName).ToList());
      }
    }

    /// <summary>
    /// Valid rejects only null. IsValid in the dialog view model also rejects empty or whitespace
    /// names.
    /// </summary>
    public bool Valid => PrinterName != null;

    public virtual string PrinterName
    {
      get
      {
        return _printerName;
      }

      set
      {
        // The comparison is ordinal, so names that differ only in case count as a change.
        if (string.Equals(_printerName, value, StringComparison.Ordinal))
        {
          return;
        }
        _printerName = value;

        OnPropertyChanged("Valid");
        OnPropertyChanged("PrinterName");

        // Each non-null change is passed to SetDefaultPrinter for this row's document. Setting
        // null skips the call.
        if (Document != null && PrinterName != null)
        {
          PrinterUtil.SetDefaultPrinter(Document, PrinterName);
        }
      }
    }

    protected PrinterUtil PrinterUtil = PrinterUtil.GetInstance();

    /// <summary>
    /// The attribute keeps the event's backing field, and with it all subscribers, out of
    /// serialization.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
      // The handler is copied to a local before it is invoked.
      PropertyChangedEventHandler handler = PropertyChanged;

      handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }

  [POCOViewModel]
  public class PrintProjectDialogViewModel
  {
    /// <summary>
    /// The constructing thread is captured so Wrap can later find its Dispatcher, even when Print
    /// runs on another thread.
    /// </summary>
    private readonly Thread _ownThread = Thread.CurrentThread;

    protected IDialogService ResolvingInputsDialogService { get; set; }

    public JsLabelEditorWrapper LabelEditor { get; set; }

    /// <summary>
    /// By default the document is round-tripped through the serializer, so printing works on a
    /// separate copy. If this is set to null, the row's document is printed as it is.
    /// </summary>
    public Func<Document, Document> PrepareDocument { get; set; }

    public List<DocumentRow> Documents { get; set; }

    public IList<string> Printers { get; set; }

    public UserControl ParentUserControl { get; set; }

    public Action<bool> ValidityHandler { get; private set; }

    protected PrinterUtil PrinterUtil = PrinterUtil.GetInstance();

    protected PrintProjectDialogViewModel()
    {
      // The serializer round-trip creates a new Document from the XML instead of returning the
      // same instance.
      PrepareDocument = document =>
      {
        var serializer = new BrilaRixSerializer();
        string xml = serializer.Serialize(document);
        document = serializer.Deserialize<Document>(xml);
        return document;
      };

      InitAccessiblePrinters();
    }

    protected void InitAccessiblePrinters()
    {
      // The printer list is a snapshot taken once at construction, and GetPrinters copies this
      // same list.
      Printers = new List<string>();
      foreach (PrintQueue printQueue in PrinterUtil.GetPrintQueues())
      {
        Printers.Add(printQueue.FullName);
      }
    }

    public PrintProjectDialogViewModel(Project project, IDialogService resolvingInputsDialogService, Action<bool> validityHandler)
      : this()
    {
      Documents = new List<DocumentRow>();
      ResolvingInputsDialogService = resolvingInputsDialogService;
      ValidityHandler = validityHandler;

      foreach (Document doc in project.Documents)
      {
        var clonedDoc = DocumentUtil.GetInstance().Clone(doc);
        // IsSelectedForPrinting is set before the handler is registered, so it raises no validity
        // callback.
        var docRow = new DocumentRow
        {
          IsSelectedForPrinting = true,
          Document = clonedDoc
        };

        Documents.Add(docRow);

        // The handler is registered before PrinterName is assigned, so the initial choice already
        // reports validity. At that moment IsValid sees only the rows added so far.
        RegisterValidityHandler(docRow, validityHandler);

        bool isEmbosser = IsEmbosser(clonedDoc.Format.PrinterType.Name);
        // An embosser row gets the first serial port, or null when there is none. Any other row
        // gets the document's configured printer, or null when that printer cannot be matched.
        docRow.PrinterName = isEmbosser ? docRow.Printers.FirstOrDefault() : GetPrinterName(clonedDoc);
      }

      // Sorting by ordinal format name puts rows of the same format next to each other, which is
      // the order Print walks and compares.
      Documents.Sort((a, b) => string.CompareOrdinal(a.Document.Format.Name, b.Document.Format.Name));
    }

    /// <summary>
    /// The viewModel argument is ignored, and each call returns a fresh collection.
    /// </summary>
    public ObservableCollectionEx<string> GetPrinters(object viewModel)
    {
      return new ObservableCollectionEx<string>(Printers);
    }

    protected void RegisterValidityHandler(DocumentRow documentRow, Action<bool> value)
    {
      if (value == null)
      {
        return;
      }

      documentRow.PropertyChanged += (sender, args) =>
      {
        // Only these two properties re-check validity. Changes to Valid, Document or Printers do
        // not.
        if ("PrinterName".Equals(args.PropertyName) || "IsSelectedForPrinting".Equals(args.PropertyName))
        {
          value(IsValid());
        }
      };
    }

    public bool IsValid()
    {
      var selectedDocuments = Documents.Where(x => x.IsSelectedForPrinting).ToList();
      // At least one row must be selected, and every selected row needs a non-blank printer. For
      // example, with A selected on "P" and B unselected with null, the result is true;
      // deselecting A makes it false.
      return selectedDocuments.Count > 0 && selectedDocuments.Where(x => string.IsNullOrWhiteSpace(x.PrinterName)).ToList().Count == 0;
    }

    protected string GetPrinterName(Document document)
    {
      try
      {
        string printerName = PrinterUtil.GetPrinterInfo(document).PrinterName;
        
        var printQueue = PrinterUtil.GetPrintQueueByPrinterName(printerName);
        // The name is kept only when a queue with exactly that full name exists. Equals here is
        // case-sensitive, and any exception is traced and yields null.
        return printQueue != null && printQueue.FullName.Equals(printerName) ? printerName : null;
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        return null;
      }
    }

    public void Print(ProgressDialogViewModel progress)
    {
      // The count includes unselected rows, so they also advance the overall progress.
      int overallNumberOfDocuments = Documents.Count;
      // Close closes only after this many calls. OverallProgress reaching 100 on the last row also
      // calls ForceClose on a POCO-generated instance.
      progress.CloseCounter = overallNumberOfDocuments;

      // With no documents the counter is 0, and a single Close takes it below zero and closes the
      // dialog at once.
      if (overallNumberOfDocuments == 0)
      {
        progress.Close();
        return;
      }

      string previousPrinterName = null;
      string previousFormatName = null;

      for (var i = 0; i < Documents.Count; i++)
      {
        var docRow = Documents[i];
        if (docRow.IsSelectedForPrinting)
        {
          string formatName = docRow.Document.Format.Name;

          // The first printed row never alerts, and unselected rows do not reset the previous
          // values. For example, format "A" then format "B" on the same printer "P" alerts before
          // "B".
          if (previousPrinterName != null && previousPrinterName.Equals(docRow.PrinterName) && !string.Equals(previousFormatName, formatName))
          {
            ShowAlert(formatName, previousPrinterName);
          }

          progress.JobDescription = docRow.Document.Name;
          progress.JobProgress = 0;

          if (IsEmbosser(docRow.Document.Format.PrinterType.Name))
          {
            PrintEmbossedDocument(docRow, progress);
          }
          else
          {
            PrintDocument(docRow, progress);
          }

          progress.JobProgress = 100;

          previousPrinterName = docRow.PrinterName;
          previousFormatName = formatName;
        }

        // Integer division is used, so three rows give 33, 66 and 100.
        progress.OverallProgress = 100 * (i + 1) / overallNumberOfDocuments;
      }

      progress.Close();
    }

    public static bool IsEmbosser(string printerType)
    {
      // This is an exact, case-sensitive match against two fixed printer-type names.
      var embossinPrinterTypes = new[] { "PES 197 / PES 197E", "PES 400" };
      return embossinPrinterTypes.Contains(printerType);
    }

    /// <summary>
    /// MessageBox.Show blocks the calling thread until the user dismisses it. The method is virtual
    /// so a subclass can replace the alert.
    /// </summary>
    protected virtual void ShowAlert(string formatName, string printerName)
    {
      MessageBox.Show(String.Format(MessagesResources.ProperMediaIntoPrinter, formatName, printerName), ControlsResources.Warning);
    }

    protected void PrintDocument(DocumentRow docRow, ProgressDialogViewModel progress)
    {
      Document preparedDocument = docRow.Document;
      if (PrepareDocument != null)
      {
        preparedDocument = PrepareDocument(preparedDocument);
      }

      // A null prepared document, or one with no labels, returns without printing anything.
      int numberOfLabels = preparedDocument?.Labels.Count ?? 0;
      if (numberOfLabels == 0)
      {
        return;
      }
      
      PrinterInfo printerInfo = PrinterUtil.GetPrinterInfo(preparedDocument, docRow.PrinterName);
      // The dialog is never shown here. It only carries the row's queue and ticket into
      // SelectPrinterDialogViewModel.Print.
      var printDialog = new PrintDialog { PrintQueue = printerInfo.PrintQueue, PrintTicket = printerInfo.PrintTicket };
      // ViewModelSource.Create builds the DevExpress POCO proxy. The dialog service is wrapped so
      // its dialogs go through this view model's original thread.
      var selectPrinterVm = ViewModelSource.Create(() => new SelectPrinterDialogViewModel(preparedDocument, Wrap(ResolvingInputsDialogService))
                                                         {
                                                           LabelsNumber = numberOfLabels,
                                                           LabelEditor = LabelEditor,
                                                           OnPrintQueueChangedShouldUpdateDefaultPrinter = false
                                                         });

      selectPrinterVm.Print(printDialog, progress);
    }

    protected void PrintEmbossedDocument(DocumentRow docRow, ProgressDialogViewModel progress)
    {
      // Embossing uses the row's document directly, without PrepareDocument, and the row's
      // PrinterName serves as the COM port.
      var embViewModel = ViewModelSource.Create(() => new EmbossingPrinterDialogViewModel(docRow.Document));
      embViewModel.SelectedComPort = docRow.PrinterName;
      embViewModel.Print(progress);
    }

    protected IDialogService Wrap(IDialogService resolvingInputsDialogService)
    {
      // Dispatcher.FromThread returns null when the captured thread has no dispatcher.
      return new DispatcherIDialogService(resolvingInputsDialogService, Dispatcher.FromThread(_ownThread));
    }

    public void OnPrinterProperties(DocumentRow docRow)
    {
      // SyncPrinterInfo runs first, on the calling thread.
      SyncPrinterInfo(docRow);

      var parentWindow = Window.GetWindow(ParentUserControl);
      // When the user control is not inside a window, a zero handle is passed instead.
      var hwnd = parentWindow != null ? new WindowInteropHelper(parentWindow).Handle : IntPtr.Zero;
      // The dialog runs on its own thread, and Join makes the call synchronous. Exceptions are
      // shown in a message box rather than left unhandled on that thread, which would end the
      // process.
      var thread = new Thread(() =>
      {
        try
        {
          PrinterUtil.ShowPropertiesDialog(hwnd, docRow.Document);
        }
        catch (Exception e)
        {
          MessageBox.Show("OnPrinterProperties: Encountered error " + e.Message);
        }
      });

      thread.Start();
      thread.Join();
    }
    
    protected void SyncPrinterInfo(DocumentRow docRow)
    {
      try
      {
        // The returned info is discarded. A failure in either call is shown in a message box and
        // not rethrown.
        PrinterUtil.GetPrinterInfo(docRow.Document);
        PrinterUtil.SetDefaultPrinter(docRow.Document, docRow.PrinterName);
      }
      catch (Exception e)
      {
        MessageBox.Show($"SyncPrinterInfo: Unable set default printer {docRow.PrinterName}.\r\n Encountered error - {e.Message}");
      }
    }
  }
}
