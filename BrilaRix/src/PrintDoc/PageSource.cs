/*
 * Delegate that returns the document page at a given index.
 */
using System.Windows.Documents;

namespace BrilaRix.PrintDoc
{
    public delegate DocumentPage PageSource(int index);
}
