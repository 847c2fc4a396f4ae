/*
 * Drives the embosser print dialog: it holds the page range, copy count, collation and serial
 * port, then prints the document. The constructor defaults to all labels, one copy and no
 * collation, and picks a port, preferring the one saved in Settings. For PES197 documents, Print
 * sends each label step by step over an EmbosSession, checking acknowledgements and updating the
 * given progress dialog. Every other embosser type goes to a service from EmbosserFactory. Caught
 * failures are copied into ErrorMsg when the progress dialog is an
 * ExtendedProgressDialogViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.CommonUtils;
using Exception = System.Exception;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Embosser;
using BrilaRix.PrintDoc.Embosser.Model;
using BrilaRix.PrintDoc.Embosser.Serial;
using BrilaRix.PrintDoc.Embosser.Embosser20.Model;
using BrilaRix.PrintDoc.Embosser.Embosser20.Utils;
using BrilaRix.PrintDoc.Embosser.Embosser20.Service;
using BrilaRix.PrintDoc.Utils;
using log4net;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    [POCOViewModel]
    public class EmbossingPrinterDialogViewModel : AbstractNavigationViewModel
    {
        private static readonly ILog log = LogManager.GetLogger("Embosser");

        private static string _defaultComPort = null;

        public Document Document { get; set; }

        /// <summary>
        /// When true, RangeFrom and RangeTo are ignored.
        /// </summary>
        public virtual bool PrintAllPages { get; set; }
        /// <summary>
        /// One-based label numbers, both ends inclusive.
        /// </summary>
        public virtual int RangeFrom { get; set; }
        public virtual int RangeTo { get; set; }

        /// <summary>
        /// In the PES197 loop, collation prints all labels once per copy; without it, each label is
        /// repeated NumberOfCopies times before the next.
        /// </summary>
        public virtual bool Collation { get; set; }
        public virtual int NumberOfCopies { get; set; }

        private string _selectedComPort;

        public EmbossingPrinterDialogViewModel(Document doc)
        {
            Document = doc;
            PrintAllPages = true;
            RangeFrom = 1;
            RangeTo = doc.Labels.Count;
            NumberOfCopies = 1;
            Collation = false;

            SetupComPort();
        }

        /// <summary>
        /// Does nothing when no serial port exists, leaving SelectedComPort null. Otherwise it
        /// reuses the saved default if that port is still present, or else takes the first port;
        /// either assignment goes through the setter and is saved back to Settings.
        /// </summary>
        private void SetupComPort()
        {
            if (ComPorts == null || !ComPorts.Any())
                return;

            Settings settings = Settings.GetInstance();
            if (!string.IsNullOrEmpty(settings.DefaultComPort) && ComPorts.Contains(settings.DefaultComPort))
            {
                SelectedComPort = settings.DefaultComPort;
                return;
            }

            SelectedComPort = ComPorts.First();
        }

        /// <summary>
        /// Every assignment also stores the port as the default in Settings, so a later
        /// SetupComPort chooses it again while it still exists.
        /// </summary>
        [Required]
        public string SelectedComPort
        {
            get { return _selectedComPort; }
            set
            {
                _selectedComPort = value;

                Settings settings = Settings.GetInstance();
                settings.DefaultComPort = _selectedComPort;
            }
        }

        /// <summary>
        /// Each read re-enumerates ports with SerialPort.GetPortNames and returns a new list;
        /// nothing is cached.
        /// </summary>
        public virtual List<string> ComPorts
        {
            get
            {
                var result = new List<string>(SerialPort.GetPortNames());
                if (!result.IsEmpty())
                {
                    // show the default value in source combobox
                    this.RaisePropertyChanged(x => x.SelectedComPort);
                }

                return result;
            }
        }

        /// <summary>
        /// Blocks the calling thread, sleeping at least one second per printed label plus one per
        /// failed acknowledgement poll.
        /// </summary>
        public void Print(ProgressDialogViewModel progress)
        {
            log.Debug("Start printing document '" + Document.Name + "' to embosser...");

            EmbosserType type = Document.GetEmbosserType();
            // Only PES197 uses the step-by-step session below; any other type is handed to
            // ProcessEmbosser and the method returns.
            if (type != EmbosserType.PES197)
            {
                ProcessEmbosser(type, progress);
                return;
            }

            EmbosSession session = null;

            try
            {
                var printableLabels = GetLabelsToPrint(Document);
                DocToEmbosTrasformer docToEmbosTrasformer = new DocToEmbosTrasformer(DocToEmbosTrasformer.EmbosUnit.Px);

                var embosPrints = docToEmbosTrasformer.Transform(Document, printableLabels);

                session = EmbosSessionFactory.NewEmbosSession(SelectedComPort);

                session.OpenConnection();

                // Collation with 3 copies gives an outer count of 3 and an inner count of 1;
                // without collation it is 1 and 3. Both give 3 times the label count in tasks, for
                // example 12 for 4 labels.
                int outerLoop = this.Collation ? this.NumberOfCopies : 1;
                int innerLoop = this.Collation ? 1 : this.NumberOfCopies;

                int numOfTasks = outerLoop * innerLoop * embosPrints.Count;

                int printedTasks = 0;
                for (int o = 0; o < outerLoop; ++o)
                {
                    foreach (var step in embosPrints)
                    {
                        for (int i = 0; i < innerLoop; ++i)
                        {
                            // Shows task n of the total, with a copy number only when more than
                            // one copy is printed; Math.Max picks whichever loop counter is
                            // counting copies.
                            progress.JobDescription = String.Format("{0} {1} / {2} {3}...",
                                Controls.EmbossingLabelNumber, ++printedTasks, numOfTasks,
                                Math.Max(outerLoop, innerLoop) > 1
                                    ? "(" + Controls.Copy + ": " + (Math.Max(o, i) + 1) + ")"
                                    : "");
                            progress.JobProgress = 0;

                            // check if Embosser is in "Ready" state
                            session.CheckAck(step);

                            progress.JobProgress = 5;

                            // send job format
                            session.SendFormat(step);

                            progress.JobProgress = 10;

                            // check if Format is OK and ready to put text into
                            session.CheckAck(step);

                            progress.JobProgress = 15;

                            // deliver text to print
                            session.SendText(step);

                            progress.JobProgress = 20;

                            // check the outcome of the job; NORMAL response if OK
                            // sometimes assistant needs to pick up a label or fix the jam and embosser sends PRINTING_STOP response
                            // in this case we mark the ReceiveOutcome to ignore this response and wait for the next one (should be following with NORMAL if the assistant takes some action)
                            int retryPeriod = 3;
                            // Polls up to 25 times, one second apart, catching
                            // CommunicationException and advancing JobProgress by 3 each time, so
                            // progress can reach 95 before the last check.
                            int numOfRetries = 25;
                            bool result = false;
                            for (int r = 0; r < numOfRetries; ++r)
                            {
                                try
                                {
                                    session.CheckAck(step, 0, 0);
                                    result = true;
                                    break;
                                }
                                catch (CommunicationException)
                                {
                                    Thread.Sleep(1000);
                                    progress.JobProgress += retryPeriod;
                                }
                            }

                            // If no poll succeeds, one last CheckAck runs with its default
                            // arguments; any exception it throws ends the whole print through the
                            // outer catch.
                            if (!result)
                            {
                                session.CheckAck(step); // last iteration with PrintingStopAllowed=false option
                            }


                            progress.JobProgress = 100;
                            Thread.Sleep(1000);

                            // Integer percentage: after 3 of 12 tasks this is 25.
                            progress.OverallProgress = 100 * printedTasks / numOfTasks;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure abandons the remaining labels and copies; the message is logged and,
                // for an extended dialog, stored in ErrorMsg, which that dialog shows when its
                // work completes.
                log.Error("Unexpected error happened during printing document: " + ex.Message, ex);
                if (progress is ExtendedProgressDialogViewModel)
                {
                    (progress as ExtendedProgressDialogViewModel).ErrorMsg = ex.Message;
                }
            }
            finally
            {
                // The progress dialog is closed before the port, on success and failure alike.
                progress.Close();
                if (session != null)
                {
                    session.CloseConnection();
                }
            }
        }
        
        /// <summary>
        /// Configures an embosser service of the given type from the dialog settings, wires its
        /// progress and finish events to the progress dialog, and processes the document limited to
        /// the print range. Only CommunicationException is caught here, and it closes the dialog
        /// directly.
        /// </summary>
        private void ProcessEmbosser(EmbosserType type, ProgressDialogViewModel progress)
        {
            // Clears the shared cancel flag before a new job starts.
            EmbosserState.Instance.PrintCanceled = false;
            EmbosserConfiguration config = new EmbosserConfiguration()
            {
                Collate = Collation,
                NumberOfCopies = NumberOfCopies,
                ComPort = SelectedComPort,
                Type = type,
                MachineAddress = new char[] { '3', '1' }
            };

            var embosserPrintingService = EmbosserFactory.GetEmbosser(type, config);
            // Item1 is the page percentage and Item2 the overall percentage, as the description
            // text shows.
            embosserPrintingService.OnProgress += (p) =>
            {
                progress.JobDescription = string.Format("Progress page / overall: {0}% / {1}%", p.Item1, p.Item2);
                progress.JobProgress = p.Item1;
                progress.OverallProgress = p.Item2;
            };

            embosserPrintingService.OnFinish += () =>
            {
                progress.Close();
            };

            try
            {

                DocumentWrapper documentWrapper = new DocumentWrapper(Document);
                // With PrintAllPages the range is 1 to the label count; otherwise it is RangeFrom
                // to RangeTo as entered.
                documentWrapper.SetPrintRange(PrintAllPages ? 1 : RangeFrom, PrintAllPages ? Document.Labels.Count : RangeTo);

                embosserPrintingService.Process(documentWrapper);

            }
            catch (CommunicationException comEx)
            {
                if (progress is ExtendedProgressDialogViewModel)
                {
                    (progress as ExtendedProgressDialogViewModel).ErrorMsg = comEx.Message;
                }
                progress.Close();
            }
        }

        /// <summary>
        /// Copies the chosen labels into a new list: RangeFrom 2 and RangeTo 4 call GetRange(1, 3)
        /// and take labels 2 to 4.
        /// </summary>
        protected List<Label> GetLabelsToPrint(Document document)
        {
            return new List<Label>(
                this.PrintAllPages
                ? document.Labels
                : document.Labels.GetRange(this.RangeFrom - 1,
                    GetPrintRangeTo(document)));
        }

        /// <summary>
        /// Returns a count, not an end index: the number of labels from RangeFrom to RangeTo
        /// inclusive, cut at the document's end. With 5 labels, RangeFrom 2 and RangeTo 9 it gives
        /// 4.
        /// </summary>
        private int GetPrintRangeTo(Document document)
        {
            //cannot print more pages than we have
            if (document != null && this.RangeTo > document.Labels.Count)
            {
                return document.Labels.Count - this.RangeFrom + 1;
            }
            return this.RangeTo - this.RangeFrom + 1;
        }
    }
}
