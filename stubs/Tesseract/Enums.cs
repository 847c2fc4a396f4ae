// Stand-in for the Tesseract OCR wrapper's option enums (EngineMode, PageSegMode,
// PageIteratorLevel; this is not the real library): only the values 004's OcrService uses.
namespace Tesseract
{
    /// <summary>Which recognition engine to run.</summary>
    public enum EngineMode
    {
        Default
    }

    /// <summary>How a page is split into blocks and lines before recognition.</summary>
    public enum PageSegMode
    {
        /// <summary>The page is one column of text.</summary>
        SingleColumn
    }

    /// <summary>The unit a result iterator steps by.</summary>
    public enum PageIteratorLevel
    {
        Word
    }
}
