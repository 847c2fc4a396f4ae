// Stand-in for the Tesseract OCR wrapper's TesseractException (this is not the real library):
// raised when the OCR engine cannot be started or used.
using System;

namespace Tesseract
{
    public class TesseractException : Exception
    {
        public TesseractException(string message)
            : base(message)
        {
        }

        public TesseractException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
