/*
 * Callback invoked during printing with the document and a label number.
 */
using BrilaRix.Model;

namespace BrilaRix.Runtime.Logging
{
    public interface IPrintDocLogger
    {
        void OnPrinting(Document document, int labelNumer);
    }
}
