namespace BrilaRix
{
    /// <summary>
    /// How a safety sign's configuration (Configure.PrinterType) is printed: the cut and
    /// folded-tape kinds take the transparent ("_tran") header images.
    /// </summary>
    public static class MarkPrintType
    {
        public const int CUT = 1;
        public const int FOLDED_TAPE = 2;
    }
}
