using System.Linq;
using BrilaRix.ViewModel;
using Xunit;

namespace BrilaRix.Tests
{
    // The printer type dialog's editor actions: the ones stored in DisabledActions come back
    // switched off when the printer type is edited again.
    public class PrinterTypeActionsTests
    {
        [Fact]
        public void StoredSeriesActionComesBackDisabled()
        {
            var printerType = new BrilaRix.Model.PrinterType { DisabledActions = "ruler;seriesInsert;seriesChange" };

            var actions = new PrinterTypeViewModel(printerType).Actions;

            Assert.False(actions.Single(a => a.EditorStateField == "seriesInsert;seriesChange").Enabled);
            Assert.True(actions.Single(a => a.EditorStateField == "undo").Enabled);
        }
    }
}
