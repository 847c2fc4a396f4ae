/*
 * Drives one embosser over a serial port. Each exchange clears the port buffers, writes a command
 * and polls until a carriage return arrives or the port stays quiet for the timeout. It then
 * judges the reply by its first character against the ACK and NACK markers from EmbosPrint.
 * CheckAck retries the acknowledge request with a delay and checks a shared cancel flag.
 * SendFormat and SendText each send one block and require an ACK back. The port is opened and
 * closed explicitly, so any exchange needs OpenConnection first.
 */
namespace BrilaRix.PrintDoc.Embosser.Serial
{
    using System;
    using System.Diagnostics;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using BrilaRix.PrintDoc.Embosser.Model;
    using BrilaRix.PrintDoc.Utils;
    using log4net;
    using ILog = log4net.ILog;
    using BrilaRix.PrintDoc.Embosser.Embosser20.Service;
    using BrilaRix.Runtime;
    using BrilaRix.Resources.Localization.Messages;
    public class EmbosSession
    {

        private static readonly ILog log = LogManager.GetLogger("Embosser");

        private readonly SerialPort _serialPort;

        /// <summary>
        /// Milliseconds of silence allowed while waiting for a reply. The wait restarts each time
        /// data arrives, so it is an idle limit, not a total limit.
        /// </summary>
        public int CommunicationTimout = 30000;
        /// <summary>
        /// With 12 retries and 5000 ms between them, an acknowledge takes up to 13 attempts over
        /// about a minute of delays, plus each exchange's own wait.
        /// </summary>
        public int AckRetries = 12;
        public int AckRetryDelay = 5000;

        public EmbosSession(string portName)
        {
            // Puts the application's culture on the creating thread's UI culture, which localized
            // Resources messages read.
            Thread.CurrentThread.CurrentUICulture = AppManager.Instance.CurrentCulture;
            _serialPort = new SerialPort(portName);
        }

        public void OpenConnection()
        {
            // Opening an already open port is skipped, so calling this again does nothing.
            if (!_serialPort.IsOpen)
            {
                log.Debug("Openning serial port connection to " + _serialPort.PortName + "...");
                _serialPort.Open();
                log.Debug("Connection openned.");
            }
        }

        public void CloseConnection()
        {
            if (_serialPort != null && _serialPort.IsOpen)
            {
                log.Debug("Closing serial port connection with " + _serialPort.PortName + "...");
                _serialPort.Close();
                log.Debug("Connection closed.");
            }
        }

        public void CheckAck(EmbosPrint print)
        {
            CheckAck(print, AckRetries, AckRetryDelay);
        }

        public void CheckAck(EmbosPrint print, int retries, int retryDelay)
        {
            int retry = 0;
            // Each pass checks for cancellation first. A cancel resets the shared flag and pushes
            // the retry count past the limit, so the catch rethrows at once without waiting.
            while (true)
            {
                try
                {
                    if (EmbosserState.Instance.PrintCanceled)
                    {
                        EmbosserState.Instance.PrintCanceled = false;
                        retry = retries + 1;
                        throw new CommunicationException("Print canceled.");
                    }
                    SendCheckAck(print);
                    break;
                }
                catch (BrilaRix.PrintDoc.Embosser.Serial.CommunicationException e)
                {
                    retry++;
                    // Failures up to the limit are logged and retried after the delay. Exceptions
                    // of other types are not caught and end the loop at once.
                    if (retry > retries) throw e;
                    log.Debug("Can't acknowleadge device: " + e.Message + ", do retry " + retry + "/" + retries);
                    // Trying again
                    Thread.Sleep(retryDelay);
                }
            }
        }

        private void SendCheckAck(EmbosPrint print)
        {
            log.Debug("Checking acknowleadge...");
            string ackCommand = print.AckRequest();
            string response = SendAndWaitForResponse(ackCommand, '\r', CommunicationTimout);

            // No reply, a NACK (its remaining text goes into the message) and any other first
            // character each throw, so only a leading ACK returns normally.
            if (response.IsEmpty())
                throw new CommunicationException(Resources.AcknowledgeNoResponse);
            else if (response[0] == EmbosPrint.CHAR_ACK)
                log.Debug("Acknowledged");
            else if (response[0] == EmbosPrint.CHAR_NACK)
                throw new CommunicationException(string.Format(Resources.AcknowledgeNot, response.Substring(1)));
            else
                throw new CommunicationException(string.Format(Resources.AcknowledgeUnknownResponse, response));
        }

        public void SendFormat(EmbosPrint print)
        {
            // Sends format lines
            log.Debug("Sending format data...");
            // The whole format block goes out as one write, and only the first reply character is
            // checked.
            string response = SendAndWaitForResponse(print.FormatData(), '\r', CommunicationTimout);
            if (response.IsEmpty())
                throw new CommunicationException(Resources.EmbosserNoReponse);
            else if (response[0] != EmbosPrint.CHAR_ACK)
                throw new CommunicationException(string.Format(Resources.EmbosserFormatDataIncorrect, response));
            log.Debug("Sent format data successfully.");
        }

        public void SendText(EmbosPrint print)
        {
            // Sends raw data text
            log.Debug("Sending embossing text data...");
            // Same exchange as SendFormat but with the embossing text. A failure reuses the
            // format-data error message.
            string response = SendAndWaitForResponse(print.EmbossingData(),'\r', CommunicationTimout);
            if (response.IsEmpty())
                throw new CommunicationException(Resources.EmbosserNoReponse);
            else if (response[0] != EmbosPrint.CHAR_ACK)
                throw new CommunicationException(string.Format(Resources.EmbosserFormatDataIncorrect, response));
            log.Debug("Sent embossing text data successfully.");
        }

        private string SendAndWaitForResponse(string request, char eolChar, int maxTimeout)
        {
            log.Debug("Discarding serial In/Out buffers...");
            log.Debug("Writing to serial port: '" + MakeItReadable(request) + "' (hex: '" + ConvertStringToHex(request) + "')...");
            // Stale bytes in either direction are dropped before writing, so an old reply cannot
            // be read as the answer to this request.
            _serialPort.DiscardInBuffer();
            _serialPort.DiscardOutBuffer();
            Thread.Sleep(50);
            _serialPort.Write(request);
            var swTimeout = new Stopwatch();
            swTimeout.Start();
            log.Debug("Waiting for response...");
            StringBuilder responseBuilder = new StringBuilder();
            // Polls every 50 ms until the accumulated text holds the end character. On timeout,
            // whatever was gathered is returned, possibly empty, which the callers turn into an
            // exception.
            while (!responseBuilder.ToString().Contains(eolChar) && swTimeout.ElapsedMilliseconds < maxTimeout)
            {
                Thread.Sleep(50);
                if (_serialPort.BytesToRead>0)
                {
                    string r = _serialPort.ReadExisting();
                    log.Debug(" -> read existed in (" + swTimeout.ElapsedMilliseconds + ")ms: '" + MakeItReadable(r) + "' (hex: '" + ConvertStringToHex(r) + "')");
                    responseBuilder.Append(r);
                    swTimeout.Restart();
                }
            }
            string response = responseBuilder.ToString();
            log.Debug("Received response: '" + response + "' (hex: '" + ConvertStringToHex(response) + "')");
            return response;
        }

        private string MakeItReadable(string input)
        {
            // Swaps each control character for its two-digit hex code in angle brackets. For
            // example, a carriage return becomes "<0D>".
            return Regex.Replace(input, @"\p{Cc}", m => $"<{(byte)m.Value[0]:X2}>");
        }

        private string ConvertStringToHex(string asciiString)
        {
            string hex = "";
            // Writes each character code in lowercase hex, so "A\r" gives "410d". Codes above 0xFF
            // take more than two digits.
            foreach (char c in asciiString)
            {
                int tmp = c;
                hex += String.Format("{0:x2}", System.Convert.ToUInt32(tmp.ToString()));
            }
            return hex;
        }


    }
}
