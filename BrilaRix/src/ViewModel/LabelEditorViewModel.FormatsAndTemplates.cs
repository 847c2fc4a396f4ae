using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using BrilaRix.Model;
using BrilaRix.Runtime.Serialization;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Messages = BrilaRix.Resources.Localization.Messages.Resources;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    /// <summary>
    /// The members of the label editor that the other pieces call: formats and templates saved
    /// from the open document, the two-sided print preferences, copy and paste between documents.
    /// </summary>
    public partial class LabelEditorViewModel : BaseViewModel, ISupportNavigation, ISupportParameter
    {
        private TaskScheduler _currentScheduler;

        private Document _copySourceDocument;

        /// <summary>
        /// The main view model that navigated to the editor; the landing page is navigated to
        /// for it.
        /// </summary>
        public MainViewModel MainViewModel
        {
            get { return this.GetParentViewModel<MainViewModel>(); }
        }

        /// <summary>
        /// The scheduler of the thread that first asks for it, the UI thread: continuations of the
        /// editor's script calls run there, so they can show dialogs.
        /// </summary>
        protected TaskScheduler CurrentScheduler
        {
            get { return _currentScheduler ?? (_currentScheduler = TaskScheduler.FromCurrentSynchronizationContext()); }
        }

        /// <summary>
        /// Sends a font size chosen in the ribbon to the editor, unless it is empty or the size the
        /// editor already has.
        /// </summary>
        private void FontSizeValueChanged(float? value)
        {
            if (value != null && !value.Equals(EditorState.FontSize.Value))
            {
                SendBrowserCommand("fontSize",
                    "'{\"fontSize\": \"" + commaToDecimalPoint(value.Value.ToString()) + "\"}'", true, true);
            }
        }

        /// <summary>
        /// The editor copied objects: the document they come from is kept for the paste.
        /// </summary>
        public void PostCopyAction()
        {
            _copySourceDocument = SelectedDocument;
        }

        /// <summary>
        /// The editor is about to paste: when the objects were copied in another document, the
        /// images that document holds and this one lacks are brought over, so the pasted images
        /// can be shown and printed here.
        /// </summary>
        public void PrePasteAction()
        {
            Document source = _copySourceDocument;
            Document target = SelectedDocument;
            if (source == null || target == null || ReferenceEquals(source, target) || source.ImageStore == null)
                return;

            if (target.ImageStore == null)
                target.ImageStore = new Dictionary<string, byte[]>();
            foreach (var image in source.ImageStore)
            {
                if (!target.ImageStore.ContainsKey(image.Key))
                    target.ImageStore.Add(image.Key, image.Value);
            }
        }

        /// <summary>
        /// Shows the format dialog for a new format made from the open document's format and saves
        /// it when the user does. A format of the same name and printer type is overwritten after
        /// the user agrees; a system format is not. The format keeps a null Id when nothing was
        /// saved.
        /// </summary>
        private void SaveFormatDialog(Format format, Visibility visibility)
        {
            FormatViewModel model = ViewModelSource.Create(() => new FormatViewModel(format, visibility));
            var save = new DelegateCommand<CancelEventArgs>(x =>
            {
                if (!model.PerformFormatValidation())
                {
                    x.Cancel = true;
                    return;
                }

                Format existingFormat = Session.Query<Format>().FirstOrDefault(p =>
                    p.Name.Equals(model.Format.Name) && p.PrinterType.Name.Equals(model.Format.PrinterType.Name));
                if (existingFormat != null)
                {
                    if (!existingFormat.IsSystemEditable())
                    {
                        MessageBoxService.Show(Messages.SystemFormatNameAlreadyExist, Controls.SaveAsFormat, MessageBoxButton.OK);
                        x.Cancel = true;
                        return;
                    }
                    if (MessageBoxService.Show(Messages.OverwriteFormatWithSuchName, Controls.SaveAsFormat, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        x.Cancel = true;
                        return;
                    }
                }

                using (ITransaction transaction = Session.BeginTransaction())
                {
                    model.Format.System = AppManager.Instance.AdminMode;
                    if (existingFormat != null)
                    {
                        model.Format.Id = existingFormat.Id;
                        Session.Merge(model.Format);
                    }
                    else
                    {
                        model.Format.Id = null;
                        Session.Save(model.Format);
                    }
                    transaction.Commit();
                }

                if (model.IsFavoriteFormat)
                {
                    AddToFavorites(model.Format.Name, model.Format.PrinterType.Name);
                }
            }, x => !model.HasErrors && !model.HasRulesError);

            var saveCommand = new UICommand
            {
                Caption = Controls.Save,
                IsCancel = false,
                IsDefault = true,
                Command = save
            };
            ShowFormatDialogService.ShowDialog(new List<UICommand> { saveCommand, cancelCommand }, Controls.SaveAsFormat, model);
        }

        /// <summary>
        /// The open document takes the edited format and is loaded into the editor again.
        /// </summary>
        private void UpdateFormat(Format format)
        {
            SelectedDocument.Format = format;
            DocumentPrinterType = format.PrinterType.Name;
            EditorState.IsDirty = true;
            DisableEditor();
            LoadDocumentToEditor(SelectedDocument, EnableEditor, true);
            RotateView(format.RotationAngle);
        }

        /// <summary>
        /// The document a template keeps: a copy of the open document holding only its first label,
        /// which every label of a document made from the template repeats.
        /// </summary>
        private Document GenerateTemplateDocument(Document document)
        {
            Document templateDocument = brilaRixSerializer.SerializeDeserialize(document);
            if (templateDocument.Labels != null && templateDocument.Labels.Count > 1)
            {
                templateDocument.Labels = new List<Label> { templateDocument.Labels[0] };
            }
            return templateDocument;
        }

        /// <summary>
        /// Saves the open document's format as the template named in the dialog, with the template
        /// document, its label, its password and the images its label shows; an existing template
        /// of that name and printer type is overwritten.
        /// </summary>
        private void PrepareTemplateToBeSaved(Document currentDocument, Format presentFormat, TemplateViewModel model, Document templateDocument)
        {
            Format format = brilaRixSerializer.SerializeDeserialize(currentDocument.Format);
            format.Name = model.Name;
            format.Template = true;
            format.OriginalFormatName = currentDocument.Format.Template
                ? currentDocument.Format.OriginalFormatName
                : currentDocument.Format.Name;
            format.TemplatePassword = string.IsNullOrEmpty(model.Password) ? null : model.Password;
            format.TemplateDocument = brilaRixSerializer.Serialize(templateDocument);
            format.TemplateLabel = brilaRixSerializer.Serialize(templateDocument.Labels[0]);
            format.System = AppManager.Instance.AdminMode;

            format.TemplateImages = new List<TemplateImage>();
            if (templateDocument.BlobStore != null && currentDocument.ImageStore != null)
            {
                foreach (string imageId in templateDocument.BlobStore.Keys)
                {
                    if (currentDocument.ImageStore.TryGetValue(imageId, out byte[] content))
                    {
                        format.TemplateImages.Add(new TemplateImage { ImageId = imageId, Content = content });
                    }
                }
            }

            using (ITransaction transaction = Session.BeginTransaction())
            {
                if (presentFormat != null)
                {
                    format.Id = presentFormat.Id;
                    Session.Merge(format);
                }
                else
                {
                    format.Id = null;
                    Session.Save(format);
                }
                transaction.Commit();
            }

            if (model.IsFavorite)
            {
                AddToFavorites(format.Name, format.PrinterType.Name);
            }
        }

        /// <summary>
        /// A template needs a name, and the password typed twice alike (none is allowed).
        /// </summary>
        private bool IsSaveTemplateAllowed(TemplateViewModel model)
        {
            return !string.IsNullOrWhiteSpace(model.Name)
                   && string.Equals(model.Password ?? string.Empty, model.ConfirmPassword ?? string.Empty, StringComparison.Ordinal);
        }

        /// <summary>
        /// Asks how a two-sided document prints (same or different legends, back side inverted,
        /// print-order display). The answer goes to the document, the editor and its format, or to
        /// every two-sided format when the user chooses so.
        /// </summary>
        private void TwoSidedPrintPreferencesDialog(Document document)
        {
            if (document.Format.TwoSidedPreferences == null)
            {
                document.Format.TwoSidedPreferences = new TwoSidedPreferences { IsNew = true, TwoSidedPrint = true };
            }

            IsShowTwoSidedPrintPreferencesDialog = true;
            try
            {
                TwoSidedPrintPreferencesViewModel model = ViewModelSource.Create(() => new TwoSidedPrintPreferencesViewModel(document));
                model.FormatName = document.Format.Name;
                var commands = new List<UICommand> { okCommand, cancelCommand };
                if (TwoSidedPrintPreferencesDialogService.ShowDialog(commands, Controls.TwoSidedPrintingPreferences, model) != okCommand)
                    return;

                TwoSidedPreferences preferences = model.GetTwoSidedPreferences();
                document.Format.TwoSidedPreferences = preferences;
                document.SameContentPrint = preferences.SameContentPrint;
                document.InvertedPrint = preferences.InvertedPrint;
                document.PrintOrderDisplay = preferences.PrintOrderDisplay;

                SendBrowserCommand("sameContent", "'{\"value\": " + preferences.SameContentPrint.ToString().ToLower() + "}'");
                SendBrowserCommand("invertPrint", "'{\"value\": " + preferences.InvertedPrint.ToString().ToLower() + "}'");
                SendBrowserCommand("printOrderDisplay", "'{\"value\": " + preferences.PrintOrderDisplay.ToString().ToLower() + "}'");

                if (model.ApplyToAllTwoSidedFormats)
                {
                    using (ITransaction transaction = Session.BeginTransaction())
                    {
                        foreach (Format format in Session.Query<Format>().Where(f => f.PrinterType.TwoSidedPrint).ToList())
                        {
                            format.TwoSidedPreferences = new TwoSidedPreferences
                            {
                                IsNew = false,
                                TwoSidedPrint = true,
                                SameContentPrint = preferences.SameContentPrint,
                                InvertedPrint = preferences.InvertedPrint,
                                PrintOrderDisplay = preferences.PrintOrderDisplay
                            };
                            Session.Update(format);
                        }
                        transaction.Commit();
                    }
                }
                EditorState.IsDirty = true;
            }
            finally
            {
                IsShowTwoSidedPrintPreferencesDialog = false;
            }
        }
    }
}
