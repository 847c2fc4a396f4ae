namespace BrilaRix.PrintDoc.Embosser.Embosser20.Utils
{
    public static class EmbosserChars
    {
        /// <summary>
        /// Raw control characters sent to the embosser. Their values are fixed by the device
        /// protocol.
        /// </summary>
        public const char Char1 = (char)1;
        public const char Char2 = (char)2;
        public const char Char4 = (char)4;
        public const char Char5 = (char)5;
        public const char CR = '\r';

        /// <summary>
        /// ASCII ACK (6), NACK (21) and ETX (3) are used in the device handshake.
        /// </summary>
        public const char ACK = (char)6;
        public const char NACK = (char)21;
        public const char ETX = (char)3;
    }
}
