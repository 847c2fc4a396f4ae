/*
 * Talks to an embosser over a serial port by request and reply. Each Write first repeats the
 * acknowledge request until the machine answers with the ack character, waiting while it reports
 * not ready, then sends the data and returns the reply. The port opens on first use and closes on
 * Dispose or finalization. OnProgress fires before the handshake, after it and after the data,
 * with a pause after each.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using BrilaRix.PrintDoc.Embosser.Model;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.Utils {
    public class EmbosserConnection : IDisposable {

        private readonly SerialPort _port;

        public int Timeout { get; set; }
        public int SpeedSeed { get; set; }
        public char EolChar { get; set; }
        public char AckChar { get; set; }
        public char NackChar { get; set; }
        public char[] AckRequest { get; set; }

        private int RetryInterval => Properties.Settings.Default.EmbosserRetryInterval;
        private int AckRetries => Properties.Settings.Default.EmbosserRetryCount;


        public EmbosserConnection(string portName, char[] ackRequest) {
            _port = new SerialPort(portName);
            Timeout = DefaultTimeout;
            EolChar = EmbosPrint.CHAR_CR;
            AckChar = EmbosPrint.CHAR_ACK;
            NackChar = EmbosPrint.CHAR_NACK;
            SpeedSeed = DefaultSpeedSeed;
            AckRequest = ackRequest;
        }

        private void ReleasePort() {
            if (_port != null && _port.IsOpen) {
                _port.Close();
            }
        }

        /// <summary>
        /// Clears stale bytes from both buffers before writing, then collects reply chunks until
        /// one contains EolChar or Timeout milliseconds pass with no new data, since the stopwatch
        /// restarts on every chunk. The result may be empty or lack the terminator.
        /// </summary>
        private string Ask(string request) {
            if (!_port.IsOpen) {
                _port.Open();
            }

            _port.DiscardInBuffer();
            _port.DiscardOutBuffer();
            Thread.Sleep(SpeedSeed);
            log.Debug("Writing to port " + request.MakeReadable());

            _port.Write(request);

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var full = new StringBuilder();
            while (!full.ToString().Contains(EolChar)
                   && stopWatch.ElapsedMilliseconds < Timeout) {
                Thread.Sleep(DefaultAskSeed);
                if (_port.BytesToRead > 0) {
                    var part = _port.ReadExisting();
                    full.Append(part);
                    stopWatch.Restart();
                }
            }
            var result = full.ToString();
            log.Debug("Getting back " + result.MakeReadable());
            return result;
        }

        /// <summary>
        /// Keeps asking while the machine answers not ready, pausing RetryInterval between tries.
        /// It ends on an ack and throws on no reply or any other reply. It also throws when the
        /// shared cancel flag is set, clearing the flag first so the next print starts uncanceled.
        /// </summary>
        private void AcknowledgeCheck() {
            var response = Ask(new string(AckRequest));
            if (string.IsNullOrEmpty(response)) {
                throw new BrilaRix.PrintDoc.Embosser.Serial.CommunicationException("Embosser did not respond in time.");
            }

            while (response[0] != AckChar) {
                if (Service.EmbosserState.Instance.PrintCanceled) {
                    Service.EmbosserState.Instance.PrintCanceled = false;
                    throw new BrilaRix.PrintDoc.Embosser.Serial.CommunicationException("Print canceled.");
                }
                response = Ask(new string(AckRequest));
                if (string.IsNullOrEmpty(response)) {
                    throw new BrilaRix.PrintDoc.Embosser.Serial.CommunicationException("Embosser did not respond in time.");
                }
                if (response[0] == AckChar) {
                    break;
                }
                // Compared in readable form, so NACK and CR appear as <15> and <0D>, matching
                // NotReadyMessage.
                if (!response.MakeReadable().Equals(NotReadyMessage, StringComparison.InvariantCultureIgnoreCase)) {
                    throw new BrilaRix.PrintDoc.Embosser.Serial.CommunicationException("Embosser returned: " + response.MakeReadable(true));
                }
                Thread.Sleep(RetryInterval);
            }
        }

        /// <summary>
        /// Runs the whole handshake before every block, so a page's format write and text write
        /// each wait for their own ack.
        /// </summary>
        public string Write(char[] request) {
            FireOnProgress();
            AcknowledgeCheck();
            FireOnProgress();
            var result = Ask(new string(request));
            FireOnProgress();
            return result;
        }

        #region IDisposable

        public void Dispose() {
            ReleasePort();
            GC.SuppressFinalize(this);
        }

        #endregion

        public event Action OnProgress;

        /// <summary>
        /// Also sleeps SpeedSeed milliseconds, 125 by default, so each Write adds three such
        /// pauses.
        /// </summary>
        public void FireOnProgress() {
            if (OnProgress != null) {
                OnProgress();
            }
            Thread.Sleep(SpeedSeed);
        }

        ~EmbosserConnection() {
            ReleasePort();
        }
        private readonly string NotReadyMessage = "<15>NO READY<0D>";

        /// <summary>
        /// Milliseconds; Timeout limits the idle time between reply chunks, not the total time.
        /// </summary>
        public const int DefaultTimeout = 3000;
        public const int DefaultSpeedSeed = 125;
        public const int DefaultAskSeed = 25;
        public const int DefaultAckRetries = 12;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("Embosser");
    }
}
