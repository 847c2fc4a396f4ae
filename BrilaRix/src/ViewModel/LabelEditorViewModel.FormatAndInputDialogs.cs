/*
 * Opens two modal dialogs for the label editor and applies what they return. The format dialog
 * first syncs the selected document with the state sent from the browser, then edits a serialized
 * round-trip of its format. On save, it refuses a name already used by another format of the same
 * printer type. The input item dialog builds a new item whose single paragraph holds one styled
 * text part, and enables OK only once the item has a name. The confirmed item is passed as JSON to
 * the embedded browser to be drawn.
 */
using CefSharp;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model.UI;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;
using BrilaRix.Runtime.Security;
using BrilaRix.Runtime.Serialization;
using log4net;
using NHibernate;
using NHibernate.Hql.Ast;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Timer = System.Timers.Timer;
using Graphics = System.Drawing.Graphics;

namespace BrilaRix.ViewModel
{
    using Resources = BrilaRix.Resources.Localization.Controls.Resources;
    using Messages = BrilaRix.Resources.Localization.Messages.Resources;

    public partial class LabelEditorViewModel : BaseViewModel, ISupportNavigation, ISupportParameter
    {
        private void showFormatDialog(Document documentFromJs)
        {
            // This runs before the format is read, so the dialog shows edits made on the browser
            // side.
            SyncDocumentWithJS(SelectedDocument, documentFromJs);
            // The dialog edits this round-tripped value, and the document's format changes only
            // through UpdateFormat after Save.
            Format format = brilaRixSerializer.SerializeDeserialize<Format>(SelectedDocument.Format);
            FormatViewModel formatViewModel = ViewModelSource.Create(() => new FormatViewModel(Visibility.Visible, EditorState));
            formatViewModel.Format = format;
            formatViewModel.Visibility = Visibility.Hidden;
            var saveCommand = new UICommand
            {
                Caption = Resources.Save,
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(x =>
                {
                    // A match with a different Id means another stored format already has this
                    // name and printer type. A match with the same Id is the format being edited,
                    // and is allowed.
                    var existingFormat = Session.Query<Format>().FirstOrDefault(p =>
                        p.Name.Equals(formatViewModel.Format.Name)
                        && p.PrinterType.Name.Equals(formatViewModel.Format.PrinterType.Name));
                    if (existingFormat != null)
                    {
                        if (!existingFormat.Id.Equals(formatViewModel.Format.Id))
                        {
                            MessageBoxService.Show(string.Format(Messages.FormatWithSuchNameExist, formatViewModel.Format.Name),
                                Resources.CloneFormat, MessageBoxButton.OK); x.Cancel = true; return;
                        }
                    }
                    // Setting Cancel keeps the dialog open. The checks short-circuit: printer type
                    // switching is validated only if format validation passes.
                    // ShouldPrinterTypeBeChanged is asked only for that one printer type name.
                    x.Cancel = !formatViewModel.PerformFormatValidation()
                               || !formatViewModel
                                   .ValidatePrinterTypeSwitching(formatViewModel.Format.PrinterType.Name,
                                       SelectedDocument.Format.PrinterType.Name)
                               || (formatViewModel.Format.PrinterType.Name.Equals("PES 197 / PES 197E") && !ShouldPrinterTypeBeChanged());
                }, x => !formatViewModel.HasRulesError)
            };
            var dialogCommands = new List<UICommand> { saveCommand, cancelCommand };
            string title = Resources.ModifyDocumentProperties;
            var selectResult = ShowFormatDialogService.ShowDialog(dialogCommands, title, formatViewModel);
            // The result is compared by reference, so Cancel or closing the window skips the
            // update.
            if (selectResult == saveCommand)
            {
                SelectedDocument.Format.IsModified = true;
                UpdateFormat(formatViewModel.Format);
            }
        }


        private void showInputItemDialog(Model.Style style)
        {
            InputItemViewModel viewModel = ViewModelSource.Create(() => new InputItemViewModel(SelectedDocument.Format.Unit,
                SelectedDocument.Format, EditorState.ObjectLockMode.Value));
            viewModel.ManagedObject.Content = new List<Paragraph>
            {
                new Paragraph
                {
                    Content = new List<ContentItem>
                    {
                        new TextPart {Style = style}
                    }
                }
            };
            // The execute body is empty, so the command only gates OK on a non-empty name. The
            // final false turns off automatic requerying, which is why the next line raises
            // CanExecuteChanged on every property change.
            var cmd = new DelegateCommand<CancelEventArgs>(x => { }, x => !string.IsNullOrEmpty(viewModel.ManagedObject.Name), false);
            viewModel.PropertyChanged += (o, e) => { cmd.RaiseCanExecuteChanged(); };
            var okCommand = new UICommand
            {
                Caption = Resources.OK,
                IsCancel = false,
                IsDefault = true,
                Command = cmd
            };

            var dialogCommands = new List<UICommand> { okCommand, cancelCommand };
            string title = Resources.InputItem;
            var selectResult = InputItemDialogService.ShowDialog(dialogCommands, title, viewModel);
            if (selectResult == okCommand)
            {
                string inputItemJson = brilaRixSerializer.Serialize(viewModel.ManagedObject);
                // Backslashes are doubled before quotes are escaped, so the JSON fits inside the
                // single-quoted script literal. For example, a\b's becomes a\\b\'s; in the reverse
                // order, the backslash added for the quote would itself be doubled. A null result
                // interpolates as an empty string.
                string escapedJson = inputItemJson?.Replace("\\", "\\\\").Replace("'", "\\'");
                // The script is queued without waiting, so nothing here learns whether the drawing
                // succeeded.
                WebBrowser.ExecuteScriptAsync($"ZENNETRA.esm.utils.Communicator.getLabelEditorView().executeCommandModelParams('drawShape',[{{paramName:'shape', model: 'ZENNETRA.esm.model.data.label.InputItem', json: '{escapedJson}'}}]);");
            }
        }
    }
}
