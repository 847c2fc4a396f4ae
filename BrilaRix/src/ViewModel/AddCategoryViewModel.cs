/*
 * Builds a category and its list of labels through a legend dialog. Adding starts a label with one
 * empty legend for each language of the shared context, and editing passes a deep clone of the
 * selected label. Both go through OpenLegendDialog, where an index of -1 means append and any
 * other index means replace in place. Removing asks for a yes/no confirmation first.
 */
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using BrilaRix.Model.Wizard;
using BrilaRix.Resources.Localization.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using BrilaRix.Model;
using BrilaRix.Runtime.Serialization;
using BrilaRix.Runtime.Utils;

namespace BrilaRix.ViewModel {
    using Resources = BrilaRix.Resources.Localization.Controls.Resources;
    using Messages = BrilaRix.Resources.Localization.Messages;
    using Label = BrilaRix.Model.Wizard.Label;

    [POCOViewModel]
    public class AddCategoryViewModel : AbstractViewModel {

        #region Services

        [ServiceProperty(Key = "AddLegendDialogService")]
        protected virtual IDialogService AddLegendDialogService { get { return null; } }

        #endregion

        #region Properties

        public virtual Category Category { get; set; }
        public virtual Label SelectedLabel { get; set; }
        public virtual ObservableCollection<Language> Languages { get; set; }

        #endregion

        #region Private fields

        private readonly UICommand cancelCommand = new UICommand { Id = MessageBoxResult.Cancel, Caption = Resources.Cancel, IsCancel = true, IsDefault = false };
        /// <summary>
        /// Taken from the shared instance at construction; its Pipemarker languages decide which
        /// legends a new label starts with.
        /// </summary>
        private EMContext _emContext = EMContext.Instance;

        #endregion Private fields

        #region Constructors

        public AddCategoryViewModel() {
            Category = new Category();
            Category.Labels = new ObservableCollection<Label>();
        }

        #endregion Constructors

        #region Other

        public void AddLegendDialog() {
            Label label = new Label();
            label.Legends = new ObservableCollection<Legend>();
            foreach (Language lang in _emContext.Pipemarker.Languages) {
                label.Legends.Add(new Legend { Language = lang.Name });
            }

            OpenLegendDialog(label, -1);
        }

        public void EditLegendDialog() {
            // The dialog works on the result of DeepClone, and the category list changes only when
            // OK is chosen.
            OpenLegendDialog(ObjectUtils.DeepClone(SelectedLabel), Category.Labels.IndexOf(SelectedLabel));
        }

        public void OpenLegendDialog(Model.Wizard.Label label, int index) {
            var viewModel = ViewModelSource.Create(() => new AddLegendViewModel(label));

            // OK stays disabled while the legend view model has errors. Executing it does nothing;
            // the dialog service just returns it as the result.
            var createCommand = new UICommand { Caption = Resources.OK, IsCancel = false, IsDefault = true, Command = new DelegateCommand<CancelEventArgs>(x => { }, x => !viewModel.HasErrors) };
            IList<UICommand> commands = new List<UICommand> { createCommand, cancelCommand };
            var result = AddLegendDialogService.ShowDialog(commands, Resources.Legend, viewModel);
            if (result == createCommand) {
                // The label's own text is taken from its first legend, so the label must hold at
                // least one legend when OK is chosen.
                viewModel.Label.Text = viewModel.Label.Legends[0].Text;

                if (index < 0) {
                    Category.Labels.Add(viewModel.Label);
                } else {
                    // Removing and then inserting at the same index keeps the edited label in its
                    // old position.
                    Category.Labels.RemoveAt(index);
                    Category.Labels.Insert(index, viewModel.Label);
                }
            }
        }

        public void RemoveLegendDialog() {
            // The condition short-circuits, so with nothing selected no message box is shown.
            if (SelectedLabel != null
                && MessageBoxService.Show(string.Format(Messages.Resources.DeleteCriterion, SelectedLabel.Text),
                                          Resources.Delete, MessageBoxButton.YesNo,
                                          MessageBoxImage.Exclamation) == MessageBoxResult.Yes) {
                Category.Labels.Remove(SelectedLabel);
            }
        }

        #endregion Other
    }
}
