// Stand-in for the Tesseract OCR wrapper's Page (the result of recognising one image) and its
// result iterator (this is not the real library). Only TesseractEngine.Process makes a Page, and
// no engine can be made here, so no Page ever exists; the members are those OcrService calls and
// each one says that the engine is missing.
using System;

namespace Tesseract
{
    public sealed class Page : IDisposable
    {
        private Page()
        {
        }

        public ResultIterator GetIterator()
        {
            throw EngineMissing.Create();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Steps through the recognised text of a page.</summary>
    public sealed class ResultIterator : IDisposable
    {
        private ResultIterator()
        {
        }

        public void Begin()
        {
            throw EngineMissing.Create();
        }

        public bool Next(PageIteratorLevel level)
        {
            throw EngineMissing.Create();
        }

        public bool IsAtBeginningOf(PageIteratorLevel level)
        {
            throw EngineMissing.Create();
        }

        public bool TryGetBoundingBox(PageIteratorLevel level, out Rect bounds)
        {
            throw EngineMissing.Create();
        }

        public string GetText(PageIteratorLevel level)
        {
            throw EngineMissing.Create();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A box in image pixels: (X1, Y1) is the top-left corner, (X2, Y2) the bottom-right.</summary>
    public struct Rect
    {
        public Rect(int x1, int y1, int x2, int y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        public int X1 { get; }
        public int Y1 { get; }
        public int X2 { get; }
        public int Y2 { get; }
    }

    internal static class EngineMissing
    {
        internal static TesseractException Create()
        {
            return new TesseractException("The OCR engine is not available (Tesseract stand-in).");
        }
    }
}
