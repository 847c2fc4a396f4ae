/*
 * Turns a template label document and a table of imported rows into a new project whose single
 * document holds one label per row. Each label is a clone of the template's first label. Its
 * inline text gets the inline placeholder title replaced by the mapped cell, and its floating
 * textboxes, barcodes and images marked as placeholders are filled from their mapped columns and
 * then turned into ordinary objects. Titles resolve through two lookups: title to column name,
 * then column name to column index. Barcode values failing their symbology mask and image paths
 * that cannot be loaded are collected and returned with the project instead of stopping the
 * import.
 */
using BrilaRix.BrowserInterface;
using BrilaRix.CommonUtils;
using BrilaRix.Features.Placeholders;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Runtime;
using BrilaRix.ViewModel;
using FluentNHibernate.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BrilaRix.Features
{
    static class SmartImport
    {
        /// <summary>
        /// data is indexed [row, column], with column positions matching columnNames;
        /// placeholderMappings link placeholder titles to column names.
        /// </summary>
        public static SmartImportResult BuildProjectFromSmartImport(
            Document document,
            string[,] data,
            ObservableCollection<string> columnNames,
            ObservableCollection<PlaceholderMapping> placeholderMappings,
            WizardViewModel wizardViewModel = null)
        {
            Project project = new Project()
            {
                Documents = new List<Document>(),
                Template = false
            };

            if (wizardViewModel != null)
            {
                // When a wizard is given, the template itself is normalized and gets autocalc
                // enabled before labels are cloned from it.
                wizardViewModel.NormalizeDocument(document);
                document.DoPerformAutocalc = true;
            }

            // Maps each column name to its position. ToDictionary throws on a duplicate or null
            // name, and the same holds for placeholder titles on the next line.
            var columnIndexMap = columnNames
                .Select((name, i) => new { name, i })
                .ToDictionary(x => x.name, x => x.i);

            Dictionary<string, string> placeholderMap = placeholderMappings.ToDictionary(m => m.PlaceholderTitle, m => m.SelectedColumn);

            List<(string Value, BarcodeSymbology Symbology)> invalidBarcodes = new List<(string, BarcodeSymbology)>();
            List<string> invalidImages = new List<string>();
            // The new document starts from the template's format; the loops below replace or
            // extend its labels.
            Document selectedDocument = LabelEditorViewModel.GenerateEmptyDocument(document.Format);

            selectedDocument.UseStaticImages = document.UseStaticImages;

            // With static images, the new document takes the template's image store, blob store
            // and runtime id, so non-placeholder images copied from the template keep their blob
            // references.
            if (document.UseStaticImages)
            {
                selectedDocument.ImageStore = document.ImageStore;
                selectedDocument.BlobStore = document.BlobStore;

                selectedDocument.RuntimeId = document.RuntimeId;
            }

            // Either store may still be null here; empty dictionaries give the image handling
            // below somewhere to register loaded or default images.
            if (selectedDocument.ImageStore == null)
                selectedDocument.ImageStore = new Dictionary<string, byte[]>();

            if (selectedDocument.BlobStore == null)
                selectedDocument.BlobStore = new Dictionary<string, string>();

            int selectedDocumentLabelCount = selectedDocument.Labels.Count;
            int rowCount = data.GetLength(0);
            // Labels the empty document already has are overwritten first, and extra rows are
            // appended. Example: 1 existing label and 3 rows replace label 0 and add labels 1 and
            // 2. With 4 existing labels and 2 rows, labels 0 and 1 are replaced and labels 2 and 3
            // stay as generated.
            for (int i = 0; i < selectedDocumentLabelCount && i < rowCount; i++)
            {
                selectedDocument.Labels[i] = BuildLabel(document, selectedDocument, i, data, columnIndexMap, placeholderMap, placeholderMappings, invalidBarcodes, invalidImages);
            }

            for (int i = selectedDocumentLabelCount; i < rowCount; i++)
            {
                selectedDocument.Labels.Add(BuildLabel(document, selectedDocument, i, data, columnIndexMap, placeholderMap, placeholderMappings, invalidBarcodes, invalidImages));
            }

            project.Documents.Add(selectedDocument);

            // Sets the global project name to the localized new-project caption as a side effect.
            AppManager.Instance.ProjectName = Resources.Localization.Controls.Resources.NewProject;

            return new SmartImportResult
            {
                Project = project,
                InvalidBarcodes = invalidBarcodes,
                InvalidImages = invalidImages
            };
        }

        /// <summary>
        /// Every label, whatever the row, starts as a clone of the template's first label; rowIndex
        /// only selects the data row.
        /// </summary>
        static Label BuildLabel(Document templateDocument, Document newDocument, int rowIndex, string[,] data, Dictionary<string, int> columnIndexMap, Dictionary<string, string> placeholderMap, ObservableCollection<PlaceholderMapping> placeholderMappings, List<(string Value, BarcodeSymbology Symbology)> invalidBarcodes, List<string> invalidImages)
        {
            Label clonedLabel = templateDocument.Labels[0].Clone();

            if (clonedLabel.InlineContent != null)
            {
                ProcessInlineContent(templateDocument, rowIndex, data, columnIndexMap, placeholderMappings, clonedLabel);
            }

            if (clonedLabel.FloatingObjects != null)
            {
                ProcessFloatingContent(newDocument, rowIndex, data, columnIndexMap, placeholderMap, invalidBarcodes, invalidImages, clonedLabel);
            }

            return clonedLabel;
        }

        /// <summary>
        /// Deep clones the inline content so replacing text cannot touch the template. Only the
        /// template's first inline placeholder is filled, and only when the template uses inline
        /// placeholders, a mapping for its title exists and its column is found; otherwise the
        /// title text stays unchanged.
        /// </summary>
        static void ProcessInlineContent(Document templateDocument, int rowIndex, string[,] data, Dictionary<string, int> columnIndexMap, ObservableCollection<PlaceholderMapping> placeholderMappings, Label clonedLabel)
        {
            clonedLabel.InlineContent = clonedLabel.InlineContent.Select(o => o.DeepClone()).ToList();

            if (templateDocument.UseInlinePlaceholders)
            {
                var placeholder = templateDocument.Placeholders.Where(t => PlaceholderCommands.IsInlinePlaceholder(templateDocument, t)).FirstOrDefault();
                if (placeholder != null)
                {
                    PlaceholderMapping placeholderMapping = placeholderMappings.Where(t => t.PlaceholderTitle == placeholder.Title).FirstOrDefault();
                    if (placeholderMapping != null && columnIndexMap.TryGetValue(placeholderMapping.SelectedColumn ?? string.Empty, out int colIndex))
                    {
                        string text = data[rowIndex, colIndex];
                        // Replace the placeholder title with the correct text
                        ReplaceInlinePlaceholder(clonedLabel, placeholder.Title, text);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces every occurrence of the title in each text part of each paragraph, cloning each
        /// element first. Example: title Name and cell Ann turn "Name / Name" into "Ann / Ann"; a
        /// null cell removes the title from the text.
        /// </summary>
        static void ReplaceInlinePlaceholder(Label clonedLabel, string title, string text)
        {
            for (int i = 0; i < clonedLabel.InlineContent.Count; i++)
            {
                clonedLabel.InlineContent[i] = clonedLabel.InlineContent[i].Clone();

                if (clonedLabel.InlineContent[i] is Paragraph par)
                {
                    for (int j = 0; j < par.Content.Count; j++)
                    {
                        par.Content[j] = par.Content[j].Clone();

                        TextPart tp = par.Content[j] as TextPart;
                        if (tp == null || tp.Text == null)
                            continue;
                        tp.Text = tp.Text.Clone() as string;
                        tp.Text = tp.Text.Replace(title, text);
                    }
                }
            }
        }

        /// <summary>
        /// Processes the cloned label's floating objects in place, replacing each with its
        /// processed result; a null result removes the object.
        /// </summary>
        static void ProcessFloatingContent(Document newDocument, int rowIndex, string[,] data, Dictionary<string, int> columnIndexMap, Dictionary<string, string> placeholderMap, List<(string, BarcodeSymbology)> invalidBarcodes, List<string> invalidImages, Label clonedLabel)
        {
            clonedLabel.FloatingObjects = clonedLabel.FloatingObjects.Select(o => o.Clone()).ToList();
            List<ContentItem> floatingObjects = clonedLabel.FloatingObjects;

            for (int i = 0; i < floatingObjects.Count; i++)
            {
                var obj = floatingObjects[i];
                obj = ProcessFloatingObject(obj, rowIndex, data, columnIndexMap, placeholderMap, newDocument, invalidBarcodes, invalidImages);

                if (obj == null)
                {
                    // Removing and decrementing i makes the next iteration look at the element
                    // that moved into this slot. Example: for A, B, C where B yields null, B is
                    // removed at index 1, and i goes back to 0 and then to 1, which now holds C.
                    floatingObjects.RemoveAt(i--);
                }
                else
                {
                    floatingObjects[i] = obj;
                }
            }
        }

        static ContentItem ProcessFloatingObject(ContentItem obj, int rowIndex, string[,] data, Dictionary<string, int> columnIndexMap, Dictionary<string, string> placeholderMap, Document selectedDocument, List<(string, BarcodeSymbology)> invalidBarcodes, List<string> invalidImages)
        {
            // Case order matters: placeholder images must match before the ImageItem catch-all.
            // Non-placeholder images survive only when the document uses static images and are
            // dropped otherwise, while every other object is kept as is.
            switch (obj)
            {
                case TextboxItem txt when txt.IsPlaceholder:
                    return ProcessTextbox(txt, rowIndex, data, columnIndexMap, placeholderMap);
                case BarcodeItem barcode when barcode.IsPlaceholder:
                    return ProcessBarcode(barcode, rowIndex, data, columnIndexMap, placeholderMap, invalidBarcodes);
                case ImageItem img when img.IsPlaceholder:
                    return ProcessImageObject(img, rowIndex, data, columnIndexMap, placeholderMap, selectedDocument, invalidImages);
                case ImageItem _:
                    if (selectedDocument.UseStaticImages)
                        return obj;

                    return null;
                default:
                    return obj;
            }
        }

        /// <summary>
        /// A textbox with an unmapped title or column, or with no TextPart leading its first
        /// paragraph, keeps its template content and just stops being a placeholder.
        /// </summary>
        static ContentItem ProcessTextbox(TextboxItem txt, int rowIndex, string[,] data, Dictionary<string, int> columnIndexMap, Dictionary<string, string> placeholderMap)
        {
            TextboxItem clonedTextbox = txt.Clone() as TextboxItem;

            if (!placeholderMap.TryGetValue(clonedTextbox.Title, out string columnName))
            {
                return ClearPlaceholder(clonedTextbox);
            }

            if (columnName == null)
                columnName = string.Empty;

            if (!columnIndexMap.TryGetValue(columnName, out int columnIndex))
            {
                return ClearPlaceholder(clonedTextbox);
            }

            var paragraph = clonedTextbox.Content?.FirstOrDefault();
            var textPart = paragraph?.Content?.FirstOrDefault() as TextPart;
            if (textPart == null)
            {
                return ClearPlaceholder(clonedTextbox);
            }

            TextPart textPartClone = textPart.Clone() as TextPart;
            textPartClone.Text = data[rowIndex, columnIndex];

            // Everything after the first paragraph, and after that paragraph's first text part, is
            // dropped. The single paragraph keeps the first part's formatting and holds the cell
            // text.
            clonedTextbox.Content = new List<Paragraph>()
            {
                CloneParagraphWithText(paragraph, textPartClone.Text)
            };

            return ClearPlaceholder(clonedTextbox);
        }

        /// <summary>
        /// Unlike textboxes, a barcode is removed from the label when its title or column is
        /// unmapped or its trimmed cell is empty. Only a value failing the mask is recorded as
        /// invalid.
        /// </summary>
        static ContentItem ProcessBarcode(BarcodeItem barcode, int rowIndex, string[,] data, Dictionary<string, int> columnIndexMap, Dictionary<string, string> placeholderMap, List<(string, BarcodeSymbology)> invalidBarcodes)
        {
            BarcodeItem clonedBarcode = (BarcodeItem)barcode.Clone();

            if (!placeholderMap.TryGetValue(clonedBarcode.Title, out string columnName))
            {
                return null;
            }

            if (columnName == null)
                columnName = string.Empty;

            if (!columnIndexMap.TryGetValue(columnName, out int columnIndex))
            {
                return null;
            }

            // A null cell stays null through ?. and is then treated like a blank one.
            string value = data[rowIndex, columnIndex]?.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // The barcode content is invalid, skip this object.
            string mask = BarcodeValidator.GetCodeMask(clonedBarcode.Symbology);
            // The mask's own anchors are stripped and added back, so the whole value must match.
            // Example: a mask written as \d+ or as ^\d+$ ends up as ^\d+$ either way.
            mask = mask.TrimStart('^').TrimEnd('$');

            Regex regex = new Regex("^" + mask + "$");
            if (!regex.IsMatch(value))
            {
                // The trimmed value and its symbology are reported back to the caller, and the
                // barcode is left out of this label.
                invalidBarcodes.Add((value, clonedBarcode.Symbology));

                return null;
            }

            // The trimmed cell value becomes the barcode caption.
            clonedBarcode.Caption = value;
            return ClearPlaceholder(clonedBarcode);
        }

        /// <summary>
        /// An unmapped title or column keeps the template image. A blank cell is reported as
        /// "(empty)", and a missing file or any failure while reading or storing it reports the
        /// trimmed path; each of these cases gets the default unavailable image.
        /// </summary>
        static ContentItem ProcessImageObject(ImageItem img, int rowIndex, string[,] data, Dictionary<string, int> columnIndexMap, Dictionary<string, string> placeholderMap, Document selectedDocument, List<string> invalidImages)
        {
            ImageItem clonedImg = img.Clone() as ImageItem;

            if (!placeholderMap.TryGetValue(clonedImg.Title, out string columnName))
            {
                return ClearPlaceholder(clonedImg);
            }

            if (columnName == null)
                columnName = string.Empty;

            if (!columnIndexMap.TryGetValue(columnName, out int columnIndex))
            {
                return ClearPlaceholder(clonedImg);
            }

            string imagePath = data[rowIndex, columnIndex];
            if (String.IsNullOrWhiteSpace(imagePath))
            {
                invalidImages.Add("(empty)");
                AssignDefaultImage(clonedImg, selectedDocument);
                return ClearPlaceholder(clonedImg);

            }

            try
            {
                imagePath = imagePath.Trim();
                if (File.Exists(imagePath))
                {
                    byte[] blobData = File.ReadAllBytes(imagePath);
                    // The image's current BlobId is passed to SetImage and replaced with the id it
                    // returns, and Src is cleared.
                    string blobId = DocumentUtil.GetInstance().SetImage(selectedDocument, blobData, clonedImg.BlobId);
                    clonedImg.BlobId = blobId;
                    clonedImg.Src = null;
                }
                else
                {
                    invalidImages.Add(imagePath);
                    AssignDefaultImage(clonedImg, selectedDocument);
                }
            }
            catch
            {
                invalidImages.Add(imagePath);
                AssignDefaultImage(clonedImg, selectedDocument);
            }

            return ClearPlaceholder(clonedImg);
        }

        /// <summary>
        /// Loads the bundled unavailable image from the application's resources and stores it the
        /// same way as an imported file. If anything fails, only Src is cleared and BlobId keeps
        /// its previous value.
        /// </summary>
        static void AssignDefaultImage(ImageItem img, Document selectedDocument)
        {
            try
            {
                var stream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/BrilaRix;component/Resources/Images/image-unavailable.jpg")).Stream;
                try
                {
                    byte[] oldBlobData = new byte[stream.Length];
                    stream.Read(oldBlobData, 0, oldBlobData.Length);
                    string blobId = DocumentUtil.GetInstance().SetImage(selectedDocument, oldBlobData, img.BlobId);
                    img.BlobId = blobId;
                    img.Src = null;
                }
                finally
                {
                    stream?.Dispose();
                }
            }
            catch
            {
                img.Src = null;
            }
        }

        /// <summary>
        /// Builds a paragraph with the same id, geometry, style and reference fields as
        /// oldParagraph, but with a single text part cloned from its first one. The first content
        /// item must be a TextPart, which ProcessTextbox checks before calling.
        /// </summary>
        static Paragraph CloneParagraphWithText(Paragraph oldParagraph, string text)
        {
            TextPart newTextPart = (oldParagraph.Content.First() as TextPart).Clone() as TextPart;
            newTextPart.Text = text;

            var newParagraph = new Paragraph()
            {
                Id = oldParagraph.Id,
                X = oldParagraph.X,
                Y = oldParagraph.Y,
                Width = oldParagraph.Width,
                Height = oldParagraph.Height,
                Angle = oldParagraph.Angle,
                Style = oldParagraph.Style,
                RuntimeId = oldParagraph.RuntimeId,
                Uid = oldParagraph.Uid,
                RefCount = oldParagraph.RefCount,
                Content = new List<ContentItem>() { newTextPart }
            };

            return newParagraph;
        }

        /// <summary>
        /// Turns a filled object into an ordinary one by clearing its placeholder flag, title and
        /// descriptor. The argument must be a ContentItem, since the same object is cast back and
        /// returned.
        /// </summary>
        static ContentItem ClearPlaceholder(IPlaceholderCompatible txt)
        {

            txt.IsPlaceholder = false;
            txt.Title = "";
            txt.PlaceholderDescriptor = "";
            return (ContentItem)txt;
        }
    }
}
