/*
 * Holds the label that the legend dialog edits, as passed in by the caller.
 */
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

namespace BrilaRix.ViewModel {

    [POCOViewModel]
    public class AddLegendViewModel : AbstractViewModel {

        public Model.Wizard.Label Label { get; set; }

        public AddLegendViewModel(Model.Wizard.Label label) {
            Label = label;
        }
    }
}
