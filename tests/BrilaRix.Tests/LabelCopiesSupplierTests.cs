using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Renderers;
using Xunit;

namespace BrilaRix.Tests
{
    // Copies of a print range, as SelectPrinterDialogViewModel.CreateLabelSupplier joins the
    // suppliers: labels A-E, 2 copies, a 2x2 page (4 labels asked for per page), and a start
    // cell that leaves the first cell empty (one padding label, shown as _).
    public class LabelCopiesSupplierTests
    {
        private const int LabelsPerPage = 4, Copies = 2, Padding = 1;

        private static RangeLabelsSupplier Range()
        {
            var labels = Enumerable.Range(0, 5).Select(i => new Label { X = i }).ToList();
            return new RangeLabelsSupplier(0, labels.Count, 100, new LabelActualizer((doc, index, count, result) =>
            {
                result.AddRange(labels.Skip(index).Take(count));
                return doc;
            }), Padding);
        }

        private static string Pages(ILabelsSupplier supplier)
        {
            var pages = new List<string>();
            while (supplier.HasMore())
            {
                pages.Add(new string(supplier.GetLabels(LabelsPerPage).Select(l => l == null ? '_' : (char)('A' + (int)l.X)).ToArray()));
            }
            return string.Join("|", pages);
        }

        [Fact]
        public void CollatedCopiesFillEachPageWithWhatIsLeft()
        {
            Assert.Equal("_ABC|DEAB|CDE", Pages(new CollatedMultipleCopiesLabelsSupplier(Range, Copies)));
        }

        [Fact]
        public void UncollatedCopiesKeepOnePaddingAndEveryLabel()
        {
            Assert.Equal("_AAB|BCCD|DEE", Pages(new UncollatedMultipleCopiesSupplier(Range(), Copies, Padding)));
        }
    }
}
