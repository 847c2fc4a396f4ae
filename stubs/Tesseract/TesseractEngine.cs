// Stand-in for the Tesseract OCR wrapper's TesseractEngine (this is not the real library). The
// native OCR engine is not available here, so no engine can be made: the constructor checks its
// arguments and the trained data as the caller would need them, and then throws a
// TesseractException that says what is missing. It never answers with recognised text.
using System;
using System.IO;

namespace Tesseract
{
    public class TesseractEngine : IDisposable
    {
        /// <param name="datapath">The folder holding the trained data ("tessdata").</param>
        /// <param name="language">One language code, or several joined by '+' (e.g. "eng+deu").</param>
        /// <param name="engineMode">Which recognition engine to run.</param>
        public TesseractEngine(string datapath, string language, EngineMode engineMode)
        {
            if (datapath == null)
            {
                throw new ArgumentNullException(nameof(datapath));
            }
            if (string.IsNullOrWhiteSpace(language))
            {
                throw new ArgumentException("A language is needed.", nameof(language));
            }
            if (!Directory.Exists(datapath))
            {
                throw new TesseractException($"Failed to start the OCR engine: the trained data folder '{datapath}' does not exist.");
            }
            foreach (string code in language.Split('+'))
            {
                string file = Path.Combine(datapath, code.Trim() + ".traineddata");
                if (!File.Exists(file))
                {
                    throw new TesseractException($"Failed to start the OCR engine: no trained data for language '{code.Trim()}' ('{file}' is missing).");
                }
            }
            throw new TesseractException("Failed to start the OCR engine: this Tesseract is a stand-in and the native OCR engine is not available here.");
        }

        /// <summary>Recognises the text of an image. Not reachable: no engine can be made.</summary>
        public Page Process(Pix image, PageSegMode pageSegMode)
        {
            throw new TesseractException("The OCR engine is not available (Tesseract stand-in).");
        }

        public void Dispose()
        {
        }
    }
}
