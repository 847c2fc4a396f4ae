/*
 * Control characters for embosser protocol messages, using the ASCII codes SOH 1, STX 2, ETX 3,
 * EOT 4, ENQ 5, ACK 6, NACK 21 and carriage return.
 */
namespace BrilaRix.PrintDoc.Embosser.Embosser20.Utils
{
    public static class EmbosserChars
    {
        public const char SOH = (char)1;
        public const char STX = (char)2;
        public const char EOT = (char)4;
        public const char ENQ = (char)5;
        public const char CR = '\r';

        public const char ACK = (char)6;
        public const char NACK = (char)21;
        public const char ETX = (char)3;
    }
}
