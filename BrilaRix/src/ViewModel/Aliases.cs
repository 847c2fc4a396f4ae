/*
 * Label align modes and a generator that fills a document with content. The None value is -1, so
 * OneLabel starts at 0.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Gdi;

namespace BrilaRix.ViewModel
{
    public enum AlignMode
    {
        None = -1,
        OneLabel,
        OneRow,
        OneColumn,
        OnePage,
    }

    public interface IDataGenerator
    {
        Document FillWithContent(Document document);

    }
}
