/*
 * Backs a 100-row text table and turns it into labels for a Document; each row holds a legend,
 * optional prefix and suffix image paths, and a copy count. The rows are filled on construction
 * and refilled after ClearAllRows gets a Yes from the message box service. PrefixCellClicked and
 * SuffixCellClicked open an image picker and store the chosen path on the row. FillWithContent
 * reads the image files of every used row into the document's blob store and replaces
 * document.Labels with one single-paragraph label per copy.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.Win32;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class TextTableDataViewModel : IDataGenerator
    {
        /// <summary>
        /// The service is looked up on each access through GetService, and PreferParents makes the
        /// lookup favour services registered on parent view models.
        /// </summary>
        [ServiceProperty(SearchMode = ServiceSearchMode.PreferParents)]
        protected virtual IMessageBoxService MessageService
        {
            get { return this.GetService<IMessageBoxService>(); }
        }

        public ObservableCollection<TextTableItem> TextTableItems { get; set; }

        public TextTableDataViewModel()
        {
            TextTableItems = new ObservableCollection<TextTableItem>();
            GenerateRows();
        }

        /// <summary>
        /// Appends 100 blank rows with Copies preset to 1, so a row that only gets a legend still
        /// yields one label; because it appends, ClearAllRows empties the collection first.
        /// </summary>
        void GenerateRows()
        {
            for (int index = 0; index < 100; index++)
            {
                var textTableItem = new TextTableItem()
                {
                    Copies = 1
                };
                TextTableItems.Add(textTableItem);
            }
        }

        public void ClearAllRows()
        {
            // Only an explicit Yes clears the rows. Clearing and then regenerating restores 100
            // blank rows rather than leaving an empty grid.
            if (MessageService.Show(BrilaRix.Resources.Localization.Messages.Resources.ClearTextEntries, "BRILARIX", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                TextTableItems.Clear();
                GenerateRows();
            }
        }

        /// <summary>
        /// A null item is ignored, and a cancelled dialog returns null, so the row keeps its
        /// current prefix path.
        /// </summary>
        public void PrefixCellClicked(TextTableItem item)
        {
            if (item != null)
            {
                string fileName = InvokeOpenFileDialog();
                if (!string.IsNullOrEmpty(fileName))
                {
                    item.PrefixImage = fileName;
                }
            }
        }
        /// <summary>
        /// Same flow as PrefixCellClicked, but it writes the suffix path.
        /// </summary>
        public void SuffixCellClicked(TextTableItem item)
        {
            if (item != null)
            {
                string fileName = InvokeOpenFileDialog();
                if (!string.IsNullOrEmpty(fileName))
                {
                    item.SuffixImage = fileName;
                }
            }
        }

        /// <summary>
        /// Returns the chosen path only when ShowDialog returns true and the name is non-empty;
        /// otherwise it returns null.
        /// </summary>
        private string InvokeOpenFileDialog()
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter =
                    "Image files (*.png;*.jpg;*.bmp;*.gif;*.wmf;*.jpeg;*.emf;*.tiff)|*.png;*.jpg;*.bmp;*.gif;*.wmf;*.jpeg;*.emf;*.tiff",
                InitialDirectory = GetImportImagesDirectory()
            };
            bool? result = dialog.ShowDialog();

            if (result != null && result == true && !string.IsNullOrEmpty(dialog.FileName))
            {
                return dialog.FileName;
            }

            return null;
        }

        /// <summary>
        /// An empty or null ImagesFolder setting falls back to the user's Pictures folder.
        /// </summary>
        protected string GetImportImagesDirectory()
        {
            if (!string.IsNullOrEmpty(Properties.Settings.Default.ImagesFolder))
            {
                return Properties.Settings.Default.ImagesFolder;
            }
            else
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            }
        }

        /// <summary>
        /// Overwrites document.Labels instead of appending to it, and returns the same document
        /// instance.
        /// </summary>
        public Document FillWithContent(Document document)
        {
            document.Labels = GenerateLabels(document);
            return document;
        }

        private List<Label> GenerateLabels(Document document)
        {
            var labels = new List<Label>();
            foreach (var textTableItem in TextTableItems)
            {
                // Rows with no prefix, legend or suffix are skipped whatever their Copies value.
                if (ItemHasContent(textTableItem))
                {
                    var prefixUid = "";
                    var suffixUid = "";
                    // Each image is read and stored once per row, before the copies loop, so all
                    // copies share one blob id; for example, a prefix image with Copies = 3 gives
                    // one blob and three labels referring to it.
                    if (!string.IsNullOrEmpty(textTableItem.PrefixImage))
                    {
                        prefixUid = AddImageToBlobStore(document, textTableItem.PrefixImage);
                    }

                    if (!string.IsNullOrEmpty(textTableItem.SuffixImage))
                    {
                        suffixUid = AddImageToBlobStore(document, textTableItem.SuffixImage);
                    }

                    // A Copies value of 0 or less produces no label, even for a row with content.
                    for (int copiesInd = 0; copiesInd < textTableItem.Copies; copiesInd++)
                    {
                        var text = new TextPart()
                        {
                            Text = textTableItem.Legend
                        };

                        // Content order is prefix image, legend, then suffix image, and any part
                        // whose source is empty is left out; a legend-only row gives a one-item
                        // paragraph.
                        var paragraph = new Paragraph
                        {
                            Content = new List<ContentItem>()
                        };
                        if (!string.IsNullOrEmpty(textTableItem.PrefixImage))
                        {
                            var prefixImage = GenerateImageItem(prefixUid);
                            paragraph.Content.Add(prefixImage);
                        }


                        if (!string.IsNullOrEmpty(textTableItem.Legend))
                        {
                            paragraph.Content.Add(text);
                        }

                        if (!string.IsNullOrEmpty(textTableItem.SuffixImage))
                        {
                            var suffixImage = GenerateImageItem(suffixUid);
                            paragraph.Content.Add(suffixImage);
                        }

                        var label = new Label()
                        {
                            InlineContent = new List<ContentItem>()
                            {
                                paragraph
                            }
                        };

                        labels.Add(label);
                    }
                }
            }

            return labels;
        }

        private static string AddImageToBlobStore(Document document, string fileName)
        {
            // Reads the whole file into memory and returns the id DocumentUtil assigns; if the
            // file is missing or unreadable, ReadAllBytes throws out of FillWithContent.
            return DocumentUtil.GetInstance().AddImage(document, File.ReadAllBytes(fileName));
        }

        private bool ItemHasContent(TextTableItem textTableItem)
        {
            // The Copies value is not checked here.
            return !string.IsNullOrEmpty(textTableItem.PrefixImage) ||
                   !string.IsNullOrEmpty(textTableItem.Legend) ||
                   !string.IsNullOrEmpty(textTableItem.SuffixImage);
        }

        private static ImageItem GenerateImageItem(string uid)
        {
            // The image is referenced only by blob id, with all four sizes set to 1 and Inline set
            // to true.
            var imageItem = new ImageItem
            {
                BlobId = uid,
                Width = 1,
                Height = 1,
                Inline = true,
                OriginWidth = 1,
                OriginHeight = 1
            };
            return imageItem;
        }
    }
}
