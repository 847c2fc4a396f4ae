/*
 * Sends a document to an embosser over a serial connection. It builds the device document for the
 * configured type, opens the connection with that document's acknowledge request, and writes each
 * page's format and text streams; every write waits on the connection's handshake. Collated runs
 * send the whole document once per copy, while non-collated runs send each page copies times
 * before moving on. Progress is reported as (current, overall) percentages. Any failure raises
 * OnError and is rethrown as CommunicationException, and OnFinish is raised either way.
 */
using System;
using BrilaRix.PrintDoc.Embosser.Embosser20.DocumentProcessing;
using BrilaRix.PrintDoc.Embosser.Embosser20.Model;
using BrilaRix.PrintDoc.Embosser.Embosser20.Utils;
using BrilaRix.PrintDoc.Embosser.Serial;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.Service {
    class CommonEmbosserPrintingService : IEmbosserPrintingService {
        private EmbosserConfiguration _configuration;

        private int _overAllProgress = 0;
        private int _currentProgress = 0;

        public void Setup(EmbosserConfiguration configuration){
            _configuration = configuration;
        }
        
        public void Process(DocumentWrapper documentWrapper) {
            var embosserDocument = EmbosserDocumentFactory.GetEmbosserDocument(_configuration.Type, documentWrapper);
            FireOnStart();
            var acknowledgeRequest = embosserDocument.GetAcknowledgeRequest(_configuration.MachineAddress);
            // Scale for overall progress: five steps per page per copy.
            var overAllProgressMax = embosserDocument.PagesCount * _configuration.NumberOfCopies * 5;
            using (var connection = new EmbosserConnection(_configuration.ComPort, acknowledgeRequest)) {
                // Each Write fires this three times, so a page of two writes fires it six times;
                // the current step, scaled against 5, runs 0, 20, ... 100 and resets once the
                // counter reaches 6.
                connection.OnProgress += delegate {
                    var overAllProgress = ScaleToPercent(_overAllProgress, overAllProgressMax);
                    var currentProgress = ScaleToPercent(_currentProgress, 5);
                    _currentProgress++;
                    _overAllProgress++;
                    FireOnProgress(new Tuple<int, int>(currentProgress, overAllProgress));
                    if (_currentProgress == 6) {
                        _currentProgress = 0;
                    }
                    
                };

                try {
                    if (_configuration.Collate) {
                        ProcessCollate(embosserDocument, connection);
                    } else {
                        ProcessNonCollate(embosserDocument, connection);
                    }
                } catch (Exception e) {
                    FireOnError(e.Message);
                    throw new BrilaRix.PrintDoc.Embosser.Serial.CommunicationException(e.Message, e);
                } finally {
                    FireOnFinish();
                }
            }
        }

        /// <summary>
        /// The first copy advances to the next page, and later copies resend the same CurrentPage,
        /// so two copies of pages A and B go out as A, A, B, B. The loop ends when GetNextPage
        /// reports no more pages.
        /// </summary>
        private void ProcessNonCollate( IEmbosserDocument embosserDocument, EmbosserConnection connection){
            var next = true;
            while (next){
                for (int i = 0; i < _configuration.NumberOfCopies; i++) {
                    next = PrintPage(embosserDocument, connection, i == 0);
                    _overAllProgress++;
                    if (!next) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rewinds the document for each copy, so two copies of A and B go out as A, B, A, B.
        /// </summary>
        private void ProcessCollate( IEmbosserDocument embosserDocument, EmbosserConnection connection){
            for (int i = 0; i < _configuration.NumberOfCopies; i++) {
                var next = true;
                embosserDocument.Reset();
                while (next) {
                    next = PrintPage(embosserDocument, connection);
                    var currentProgress = ScaleToPercent(embosserDocument.CurrentPageNumber, embosserDocument.PagesCount);
                    var overAllProgress = ScaleToPercent(i, _configuration.NumberOfCopies);
                    FireOnProgress(new Tuple<int, int>(currentProgress, overAllProgress));
                }
            }
        }

        /// <summary>
        /// When next is false, resends CurrentPage without advancing.
        /// </summary>
        private bool PrintPage(IEmbosserDocument embosserDocument, EmbosserConnection connection, bool next = true){
            if (next && !embosserDocument.GetNextPage()) {
                return false;
            }
            connection.Write(embosserDocument.CurrentPage.Format.ToArray());
            connection.Write(embosserDocument.CurrentPage.Text.ToArray());
            return true;
        }

        public event Action<Tuple<int, int>> OnProgress;
        public event Action<string> OnError;
        public event Action OnStart;
        public event Action OnFinish;

        private void FireOnStart() {
            if (OnStart != null) {
                OnStart();
            }
        }
        
        private void FireOnFinish() {
            if (OnFinish != null) {
                OnFinish();
            }
        }

        private void FireOnProgress(Tuple<int, int> eventArgs) {
            if (OnProgress != null) {
                OnProgress(eventArgs);
            }
        }

        private void FireOnError(string message) {
            if (OnError != null) {
                OnError(message);
            }
        }

        /// <summary>
        /// Rounds up: 1 of 3 gives 34.
        /// </summary>
        public int ScaleToPercent(int num, int max) {
            return (int)Math.Ceiling(num * 100d / max);
        }
    }
}
