/*
 * Accumulates the format and embossing streams of one print, both opening with the same address
 * header, and builds the acknowledge request for that address. The getters add the 0x03 terminator
 * when the data is read.
 */
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Embosser.Model {
    public class EmbosPrint {
        public const char CHAR_CR = '\r';
        public const char CHAR_ACK = '\u0006';
        public const char CHAR_NACK = '\u0015';
        public const char CHAR_ETX = '\u0003';

        private readonly char[] _machineAddress;
        public string AckPrefix { get; set; }

        /// <summary>
        /// A null address falls back to DefaultMachineAddress; any address needs at least two
        /// characters.
        /// </summary>
        public EmbosPrint(char[] machineAddress = null) {
            _machineAddress = machineAddress ?? DefaultMachineAddress;
            var header = new [] {  '\u0001', _machineAddress[0], _machineAddress[1], '\u0002' };
           
            _formatData.AddRange(header);
            _formatData.AddRange(new[] { 'F', ']', '0', '1' });

            _embossingData.AddRange(header);
            _embossingData.AddRange(new[] { 'T', ']', '0', '1' });

            AckPrefix = "";
        }

        private readonly List<char> _formatData = new List<char>();
        public void AppendFormatData(string format) {
            _formatData.AddRange(format);
        }

        private readonly List<char> _embossingData = new List<char>();
        public void AppendEmbossingData(string embosLine) {
            _embossingData.AddRange(embosLine);
            _embossingData.Add(CHAR_CR);
        }

        /// <summary>
        /// Adds the terminator to the stored list only if it is not already last, so repeated calls
        /// return the same string.
        /// </summary>
        public string FormatData() {
            if (_formatData.Last() != CHAR_ETX) {
                _formatData.Add(CHAR_ETX);
            }
            return new string(_formatData.ToArray());
        }

        /// <summary>
        /// Overwrites the last character of a copy, normally the carriage return after the final
        /// line, with the terminator; the stored list stays unchanged.
        /// </summary>
        public string EmbossingData() {
            var data = _embossingData.ToArray();
            data[data.Length - 1] = CHAR_ETX;
            return new string(data);
        }

        /// <summary>
        /// The header is eight characters, so this needs a line with at least one character: "A"
        /// plus its carriage return makes 10, while an empty line makes only 9.
        /// </summary>
        public bool ContainsAnyData() {
            return _embossingData.Count > 9;
        }

        public string AckRequest() {
            var result = AckPrefix.ToList();
            //Machine need to acknowledge reading format and embossing data. We need to be sure that previous processing is done.
            result.AddRange(new[] { '\x04', _machineAddress[0], _machineAddress[1], '\x05'});
            return new string(result.ToArray());
        }

        public static char[] DefaultMachineAddress = { '3', '1' };
    }
}
