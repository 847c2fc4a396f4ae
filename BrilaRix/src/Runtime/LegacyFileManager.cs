/*
 * Converts a legacy zipped label file into a Project with a single Document. OpenLegacyFile opens
 * the archive, parses its TEMP descriptor entry and deserializes the first dalneto element into a
 * Dalneto model. It then picks the target format, either from that model or through a three-button
 * dialog. Next it fills an empty document in a fixed order: images (their UIDs saved on the shared
 * metadata), flag mode, barcodes, series, table, converted labels placed by Id, and groups built
 * from legacy range ids. For non-template formats it finally makes styles uniform inside each
 * group. The manager is one lazily created instance whose dialog service field is overwritten on
 * every call.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Ionic.Zip;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Runtime.Legacy;
using BrilaRix.Runtime.Legacy.Converters;
using BrilaRix.Runtime.Legacy.Metadata;
using BrilaRix.Runtime.Legacy.Metadata.Model;
using BrilaRix.ViewModel;
using Dalneto = DbBootstrap.Migration.Model.Dalneto;

namespace BrilaRix.Runtime
{
    public sealed class LegacyFileManager
    {
        /// <summary>
        /// Descriptor entry names are tried in this order; the comparison is exact and
        /// case-sensitive, so other spellings are not found.
        /// </summary>
        private static readonly ICollection<string> TempXmlPossibleNames = new List<string> { "TEMP.xml", "TEMP.XML" };

        /// <summary>
        /// Lock guarding the one-time creation in Instance.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Holds the service from the latest OpenLegacyFile call; because the manager is shared, so
        /// is this field.
        /// </summary>
        private IDialogService _openLegacyFileService;
        private static volatile LegacyFileManager _instance;

        private LegacyFileManager()
        {
        }

        public static LegacyFileManager Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating one; the volatile field makes the unlocked read see a completed object.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new LegacyFileManager();
                    }
                }
                return _instance;
            }
        }


        /// <summary>
        /// Returns null when the dialog is cancelled. Throws LegacyFileProcessorException when the
        /// file is missing, the archive has no descriptor, or the descriptor does not deserialize
        /// to a Dalneto. With useMetadataFormat set, no dialog is shown and the first legacy format
        /// is used as is.
        /// </summary>
        public Project OpenLegacyFile(string fileName, IDialogService openLegacyFileService,
                                      bool useMetadataFormat = false)
        {
            _openLegacyFileService = openLegacyFileService;
            if (!File.Exists(fileName))
            {
                throw new LegacyFileProcessorException("Legacy File was not found on path:" + fileName);
            }
            // The archive stays open through the whole conversion because image metadata is read
            // from its entries.
            using (var archive = ZipFile.Read(fileName))
            {

                XmlDocument parsedTempXmlDocument = OpenTempXmlDocument(archive);


                // Only the first "dalneto" element is deserialized. If the descriptor has none,
                // indexing the empty result fails before any conversion starts.
                var tempXmlDalnetoRootNode = parsedTempXmlDocument.GetElementsByTagName("dalneto")[0];
                // OuterXml keeps the dalneto element itself, so the deserializer receives it as
                // the document root.
                var tempXmlDalnetoRootNodeText = tempXmlDalnetoRootNode.OuterXml;

                var dalneto = DeserializeTempXmlModel(tempXmlDalnetoRootNodeText);

                if (dalneto == null)
                {
                    throw new LegacyFileProcessorException("Cannot deserialize \"TEMP.XML\" model from archive");
                }

                // Only the first legacy format is read, here and for the password below; an empty
                // Formats list fails at this index.
                var metadata = new DalnetoMetadata {Format = LegacyFormatConverter.Instance.ConvertLegacyFormat(dalneto.Formats[0])};               
                Format expectedFormat = null;
                if (!useMetadataFormat)
                {
                    expectedFormat = ShowProcessOpenLegacyFileDialog(metadata.Format, _openLegacyFileService);
                }
                else
                {
                    expectedFormat = metadata.Format;
                }
                // Null comes only from a cancelled dialog; the archive is then closed and null
                // returned.
                if(expectedFormat != null)
                {
                    Document emptyDocument = DocumentGenerator.GenerateEmptyDocument(expectedFormat);
                    // Whatever series the generator produced are replaced by an empty list.
                    emptyDocument.Series = new List<Series>();

                    metadata.Fonts = LegacyFontMetadataBuilder.Instance.BuildFontMetadata(dalneto.Fonts);

                    metadata.Images = LegacyImageMetadataBuilder.Instance.BuildMetadataForImages(dalneto.Images, archive);
                    
                    // Each image is registered in the document first and its UID stored on the
                    // metadata entry, the same metadata object later handed to the label
                    // converter.
                    foreach (var imageMetadata in metadata.Images) {                        
                        imageMetadata.UID = CommonUtils.DocumentUtil.GetInstance().AddImage(emptyDocument, imageMetadata.ImageData);
                    }
                    SetupFlagMode(dalneto, emptyDocument);

                    metadata.Barcodes = LegacyBarcodeConverter.Instance.ConvertLegacyBarcodes(dalneto.Barcodes);
                    metadata.Series = LegacySeriesMetadataBuilder.Instance.BuildSeriesMetadata(dalneto.Series);
                    // Built from the whole model; when non-null, SetupLabels puts a copy of it on
                    // placeholder labels.
                    metadata.Table = LegacyTableMetadataBuilder.Instance.BuildTableMetadata(dalneto);

                    // Conversion receives the metadata filled above, so those steps must run
                    // before it.
                    var labels = LegacyLabelConverter.Instance.ConvertLegacyLabels(dalneto.Labels, metadata, emptyDocument);
                    
                    SetupLabels(emptyDocument.Labels, labels, metadata);
                    
                    SetupGroups(emptyDocument, dalneto);

                    if (!metadata.IsTemplateBased())
                    {                        
                        // Group label indices are legacy label Ids; each is looked up among the
                        // converted labels by Id before the group's styles are aligned.
                        foreach (Group group in emptyDocument.Groups)
                        {
                            ProcessLabelFormattingInGroup(group.LabelIdxs.Select(idx => labels.Find(x => x.Id.Value.Equals(idx))).ToList());
                        }                        
                    }                    
                    // The project carries one document and the lock password of the first legacy
                    // format.
                    return new Project()
                    {
                        Documents = new List<Document>() { emptyDocument },
                        Password = dalneto.Formats[0].LockPassword
                    };
                }

            }
            return null;
        }

        /// <summary>
        /// Places each converted label at the list position equal to its Id, appending placeholders
        /// to fill gaps. Example: with two existing labels and converted Ids 0 and 4, Id 0 replaces
        /// position 0, then placeholders with Ids 2, 3 and 4 are appended and position 4 is
        /// replaced. Afterwards positions 2 and 3, not converted, get a fresh table copy if a table
        /// exists.
        /// </summary>
        private void SetupLabels(List<Label> documentLabels, List<Label> legacyConvertedLabels,
                                 DalnetoMetadata metadata)
        {
            // Ascending Id order; with duplicate Ids, the label later in that order overwrites the
            // earlier one.
            foreach (Label label in legacyConvertedLabels.OrderBy(x=>x.Id.Value))
            {
                int index = label.Id.Value;
                // While the Id is past the end, placeholders are appended until the Id is a valid
                // position for the index assignment.
                while (documentLabels.Count <= index)
                {
                    // A placeholder's Id is its position, keeping Ids and indices aligned.
                    var newLabel = new Label
                                        {
                                            Id = documentLabels.Count,
                                            InlineContent = new List<ContentItem>(),
                                            FloatingObjects = new List<ContentItem>()
                                        };
                    if (metadata.Table != null)
                    {
                        newLabel.FloatingObjects.Add(
                            LegacyTableMetadataConverter.Instance.ConvertTableMetadata(metadata));
                    }
                    documentLabels.Add(newLabel);
                }
                documentLabels[index] = label;
            }
            // Document labels beyond the converted count that are not converted labels keep their
            // own content, but their floating objects are replaced by one copy of the table.
            if (documentLabels.Count > legacyConvertedLabels.Count && metadata.Table != null)
            {
                for (int i = legacyConvertedLabels.Count; i < documentLabels.Count; i++)
                {
                    // Converted labels keep the floating objects their converter produced.
                    if (legacyConvertedLabels.Any(x => x.Id.Value == i))
                        continue;
                    documentLabels[i].FloatingObjects = new List<ContentItem>
                                                             {
                                                                 LegacyTableMetadataConverter.Instance.
                                                                     ConvertTableMetadata(
                                                                         metadata)
                                                             };
                }
            }
        }

        /// <summary>
        /// Buckets legacy labels by RangeId and adds one Group per range that holds two or more
        /// labels; single-label ranges form no group. Example: Ids 0, 1, 2 with RangeIds 5, 5, 7
        /// give one group {0, 1}. Existing groups are kept and the new ones appended.
        /// </summary>
        private void SetupGroups(Document document, Dalneto dalneto)
        {
            var groupsDictionary = new Dictionary<int, List<int>>();
            foreach (DbBootstrap.Migration.Model.Label legacyLabel in dalneto.Labels.LabelsList)
            {
                int rangeId = legacyLabel.RangeId;
                if (!groupsDictionary.ContainsKey(rangeId))
                {
                    groupsDictionary.Add(rangeId, new List<int>());
                }
                groupsDictionary[rangeId].Add(legacyLabel.Id);
            }
            if(document.Groups == null)
            {
                document.Groups = new List<Group>();
            }
            foreach (var keyValuePair in groupsDictionary.Where(keyValuePair => keyValuePair.Value.Count > 1))
            {
                document.Groups.Add(new Group
                                        {
                                            LabelIdxs = keyValuePair.Value.ToArray()
                                        });
            }
        }

        /// <summary>
        /// Makes a group consistent with its lowest-Id label: every other label takes that label's
        /// Style. Each inline item or paragraph child whose set alignment values all matched the
        /// label's old style has those values rewritten to the new style's. Items whose alignment
        /// differed from their label keep it. Only one level of paragraph nesting is visited.
        /// </summary>
        private void ProcessLabelFormattingInGroup(List<Label> labels)
        {
            // With equal lowest Ids, Find returns the first in list order.
            var correctLabel = labels.Find(x => x.Id.Equals(labels.Min(y => y.Id)));
            foreach (var label in labels)
            {
                if (label == correctLabel)
                    continue;
                // Kept so items can be compared against the style in force before the swap.
                var oldLabelStyle = label.Style;
                label.Style = correctLabel.Style;

                foreach (var item in label.InlineContent)
                {
                    if (item.Style != null && SameAlignmentStyle(oldLabelStyle, item.Style))
                    {
                        FillAlignmentStyle(label.Style, item.Style);
                    }

                    if (item is Paragraph)
                    {
                        var paragraph = item as Paragraph;
                        if (paragraph.Content != null)
                        {
                            foreach (var paragraphContentItem in paragraph.Content)
                            {
                                if (paragraphContentItem.Style != null && SameAlignmentStyle(oldLabelStyle, paragraphContentItem.Style))
                                {
                                    FillAlignmentStyle(label.Style, paragraphContentItem.Style);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when each alignment property the item sets equals the label's; unset item
        /// properties are ignored, so an item with none set matches. Example: an item with
        /// TextAlign center and no vertical align or direction matches any label whose TextAlign is
        /// center.
        /// </summary>
        private bool SameAlignmentStyle(Style labelStyle, Style itemStyle)
        {
            if ((itemStyle.TextAlign == null ||
                 string.Equals(labelStyle.TextAlign, itemStyle.TextAlign)) &&
                (itemStyle.VerticalAlign == null ||
                 string.Equals(labelStyle.VerticalAlign, itemStyle.VerticalAlign)) &&
                (!itemStyle.Direction.HasValue ||
                 labelStyle.Direction.Equals(itemStyle.Direction)))
                return true;
            return false;
        }

        /// <summary>
        /// Overwrites only the properties the item already sets, leaving unset ones unset; a null
        /// label value clears the corresponding item property.
        /// </summary>
        private void FillAlignmentStyle(Style labelStyle, Style itemStyle)
        {
            if (itemStyle.Direction.HasValue)
            {
                itemStyle.Direction = labelStyle.Direction;
            }
            if (itemStyle.VerticalAlign != null)
            {
                itemStyle.VerticalAlign = labelStyle.VerticalAlign;
            }
            if (itemStyle.TextAlign != null)
            {
                itemStyle.TextAlign = labelStyle.TextAlign;
            }
        }


        /// <summary>
        /// Offers a choice between a selected format, the legacy format unchanged, and cancel.
        /// Cancel yields null, OK yields the view model's selected format, and any other result,
        /// including the Yes command, yields the format passed in.
        /// </summary>
        public static Format ShowProcessOpenLegacyFileDialog(Format format, IDialogService fileService)
        {
            // Created through ViewModelSource so the DevExpress POCO runtime can add change
            // notification; seeded with the legacy format's name.
            var viewModel = ViewModelSource.Create(() => new OpenLegacyFileViewModel(format.Name));
            // OK's command does nothing when executed; its CanExecute keeps OK disabled until the
            // view model has a selected format.
            var okCommand = new UICommand
            {
                Id = System.Windows.MessageBoxResult.OK,
                Caption = Resources.Localization.Controls.Resources.UseSelectedFormat,
                IsCancel = false,
                IsDefault = true,
                Command =
                    new DelegateCommand<CancelEventArgs>(_ =>
                    { }, _ => viewModel.SelectedFormat != null)
            };
            var currentFormatCommand = new UICommand
            {
                Id = System.Windows.MessageBoxResult.Yes,
                Caption = Resources.Localization.Controls.Resources.ContinueWithoutUpdating,
                IsCancel = false,
                IsDefault = false
            };
            var cancelCommand = new UICommand
            {
                Id = System.Windows.MessageBoxResult.Cancel,
                Caption = Resources.Localization.Controls.Resources.Cancel,
                IsCancel = true,
                IsDefault = false
            };

            var commandList = new List<UICommand> { okCommand, currentFormatCommand, cancelCommand };
            var result = fileService.ShowDialog(commandList,
							 Resources.Localization.Controls.Resources.Formats, viewModel);
            if (result == cancelCommand)
            {
                return null;
            }
            return result == okCommand ? viewModel.SelectedFormat : format;
        }

        /// <summary>
        /// Sets the document flag only when FlagMode is positive, mapping (orientation, style) as
        /// follows: (0,0) to VER_L_NM, (1,1) to HOR_B_M, (0,1) to VER_L_M, and every other pair,
        /// such as (1,0), to HOR_B_NM. Otherwise the generated flag is left as is.
        /// </summary>
        private void SetupFlagMode(Dalneto dalneto, Document document)
        {
            if (dalneto.Labels.FlagMode > 0)
            {
                if (dalneto.Labels.FlagOrientation == 0 && dalneto.Labels.FlagStyle == 0)
                {
                    document.Flag = Flag.VER_L_NM;
                }
                else if (dalneto.Labels.FlagOrientation == 1 && dalneto.Labels.FlagStyle == 1)
                {
                    document.Flag = Flag.HOR_B_M;
                }
                else if (dalneto.Labels.FlagOrientation == 0 && dalneto.Labels.FlagStyle == 1)
                {
                    document.Flag = Flag.VER_L_M;
                }
                else
                {
                    document.Flag = Flag.HOR_B_NM;
                }
            }
        }

        /// <summary>
        /// Uses the first name that matches; if the archive holds several entries with that name,
        /// the last one is read.
        /// </summary>
        private XmlDocument OpenTempXmlDocument(ZipFile archive)
        {
            ZipEntry activeEntry = null;
            foreach (var tempXmlPossibleName in TempXmlPossibleNames)
            {
                activeEntry = archive.Entries.LastOrDefault(x => x.FileName.Equals(tempXmlPossibleName));
                if (activeEntry != null)
                    break;
            }
            if (activeEntry == null)
            {
                throw new LegacyFileProcessorException(
                    "Not valid file was found. XML Descriptor \"TEMP.XML\" was not found in archive.");
            }
            var xmlTextReader = new XmlTextReader(activeEntry.OpenReader());
            // With no resolver, the reader does not fetch external DTDs or entities referenced by
            // the descriptor.
            xmlTextReader.XmlResolver = null;
            var parsedTempXmlDocument = new XmlDocument();
            parsedTempXmlDocument.Load(xmlTextReader);
            xmlTextReader.Close();
            return parsedTempXmlDocument;
        }

        /// <summary>
        /// Parses the extracted root element again as UTF-8. The result is null when the
        /// deserialized object is not a Dalneto.
        /// </summary>
        private Dalneto DeserializeTempXmlModel(string xml)
        {
            Dalneto dalneto;
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                var xmlSerializer = new XmlSerializer(typeof(Dalneto));
                // Malformed XML, or XML that does not fit the Dalneto type, makes Deserialize
                // throw InvalidOperationException rather than return null.
                dalneto = xmlSerializer.Deserialize(stream) as Dalneto;
            }

            return dalneto;
        }
    }
}
