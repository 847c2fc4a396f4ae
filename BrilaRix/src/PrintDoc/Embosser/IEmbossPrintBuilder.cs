/*
 * Collects text labels, each with a line style, then builds one print under a label style.
 */
using BrilaRix.PrintDoc.Embosser.Model;

namespace BrilaRix.PrintDoc.Embosser
{
    public interface IEmbossPrintBuilder
    {
        void AddTextLabel(string text, EmbosLineStyle style);

        EmbosPrint BuildPrint(EmbosLabelStyle labelStyle);
    }
}
