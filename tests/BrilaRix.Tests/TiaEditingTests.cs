using BrilaRix.Model.Tia;
using BrilaRix.ViewModel;
using DevExpress.Mvvm.POCO;
using Xunit;

namespace BrilaRix.Tests
{
    // The wizard's TIA-606-B page: an identifier picked from the list can be updated.
    public class TiaEditingTests
    {
        [Fact]
        public void PickingAnIdentifierEnablesUpdate()
        {
            var viewModel = ViewModelSource.Create(() => new TIAViewModel());
            viewModel.IsValid = true;

            viewModel.SelectedTia606B = new Tia606B();

            Assert.True(viewModel.IsUpdateValid);
        }
    }
}
