/*
 * Font metrics an embosser needs: a protocol name, character height and width, line height and
 * characters per inch.
 */
namespace BrilaRix.PrintDoc.Embosser.Embosser20.Model
{
    internal interface IEmbosserFont
    {
        string ProtocolName { get; }

        double CharHeight { get; }
        double CharWidth { get; }
        double LineHeight { get; }
        int CharsPerInch { get; }
    }
}
