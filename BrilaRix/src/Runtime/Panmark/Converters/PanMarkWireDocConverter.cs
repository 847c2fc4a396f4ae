/*
 * Converts a PanMark wire document into a Project that holds one document. ConvertPanMarkDocument
 * creates an empty document, builds one label per wire label with ConvertPanMarkWire and places
 * the labels by Id with SetupLabels. It then appends labels until every series has one label per
 * value. Label content comes from CreateLabelPrototype, which emits either a text part or a
 * SeriesHolder whose series it registers through PanMarkSeriesHelper, so document.Series must
 * exist before any label is built.
 */
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Legacy.Utils;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Model.General;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public class PanMarkWireDocConverter
    {
        #region [- Singleton Instantiation -]

        private static volatile PanMarkWireDocConverter _instance;
        private static readonly object SyncRoot = new Object();

        private PanMarkWireDocConverter() { }

        /// <summary>
        /// Gets the instance of the class.
        /// </summary>
        public static PanMarkWireDocConverter Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new PanMarkWireDocConverter();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// The order matters: series are registered while the labels are built, and the extra
        /// labels are counted against document.Labels only after the converted labels have been
        /// placed.
        /// </summary>
        public Project ConvertPanMarkDocument(PanMarkWireDocument legacy, Format format)
        {
            Document document = DocumentGenerator.GenerateEmptyDocument(format);
            // Replaces any series list the generated document had, so GetOrAddSeriesToDocument
            // starts from an empty list and Uids begin at "1".
            document.Series = new List<Series>();

            List<Label> convertedLabels = ConvertPanMarkWire(legacy, document);
            SetupLabels(document.Labels, convertedLabels, legacy);

            SetupAdditionalLabelsForSeries(legacy, document);

            Project project = new Project()
            {
                Documents = new List<Document>() {
                    document
                },
            };

            return project;
        }

        private void SetupLabels(List<Label> documentLabels, List<Label> legacyConvertedLabels, PanMarkWireDocument legacy)
        {
            // Labels are taken in Id order, so each index is either already present, and is
            // overwritten, or equal to the current count, which is where the appended placeholder
            // lands. Ids from ConvertPanMarkWire run from 0 to n-1, so no gap occurs.
            foreach (Label label in legacyConvertedLabels.OrderBy(x => x.Id.Value))
            {
                int idx = label.Id.Value;
                if(documentLabels.ElementAtOrDefault(idx) == null)
                {
                    //we don't have this label created yet - and element at creates a null object than can't be overriden
                    documentLabels.Add(new Label());
                }

                documentLabels[idx] = label;
            }
        }

        public List<Label> ConvertPanMarkWire(PanMarkWireDocument legacy, Document document)
        {
            List<Label> labels = new List<Label>();

            // Custom documents are matched by a 1-based Id: label i uses the entry whose Id is i +
            // 1, and falls back to the main wire data when no such entry exists.
            for (int i = 0; i < legacy.LabelCount; i++)
            {
                PanMarkWireDocument legacyLabel = null; //Label specific data

                // Find legacy info in CustomDocuments array based on index of a given Label
                if (legacy.CustomDocuments != null)
                {
                    legacyLabel = legacy.CustomDocuments.FirstOrDefault(x => x.Id.Equals(i + 1));
                }

                if (legacyLabel == null)
                {
                    //Label is using Main PanMark File property as there is no extracted info
                    legacyLabel = legacy;
                }

                labels.Add(CreateLabelPrototype(i, legacyLabel, document));
            }

            // A LabelCount of zero or less still yields one label, built from the main wire data.
            if (labels.Count() == 0)
            {
                labels.Add(CreateLabelPrototype(0, legacy, document));
            }

            return labels;
        }

        /// <summary>
        /// The label id doubles as the series LabelIdx, so a series first met on label 2 counts its
        /// values from label 2 onwards. A later label with matching series data reuses that series
        /// and its index.
        /// </summary>
        protected Label CreateLabelPrototype(int id, PanMarkWireDocument legacy, Document document)
        {
            Label prototype = new Label()
            {
                Id = id,
                FloatingObjects = new List<ContentItem>(),
                InlineContent = new List<ContentItem>(),
                WireMode = true,
                Style = new BrilaRix.Model.Style() {
                    VerticalAlign = "top",
                    Direction = PanMarkConvertHelper.ConvertRotateToDirection(legacy.Rotate),
                }
            };

            // Because of unchecked, the color casts to int keep the bits instead of throwing when
            // a value lies outside the int range.
            Paragraph paragraph = new Paragraph()
            {
                Style = new BrilaRix.Model.Style() {
                    TextAlign = PanMarkConvertHelper.ConvertTextAlign(legacy.Justify),
                    Color = ColorConverterUtil.ConvertLegacyColor(unchecked((int)legacy.ForgroundColor)),
                    BackgroundColor = ColorConverterUtil.ConvertLegacyColor(unchecked((int)legacy.BackgroudColor)),
                },
                Content = new List<ContentItem>()
            };
            PanMarkConvertHelper.FillStyleWithFontProperties(paragraph.Style, legacy.Font);

            // Only text and series markers are supported. Any other type aborts the whole
            // conversion with PanMarkFileProcessingException.
            if (WireMarkerTypes.WMRK_TEXT.Equals(legacy.Type))
            {
                TextPart part = new TextPart { Text = legacy.Text, Uid = Guid.NewGuid().ToString(), Style = new BrilaRix.Model.Style()};
                PanMarkConvertHelper.FillStyleWithFontProperties(part.Style, legacy.Font);
                paragraph.Content.Add(part);
            }
            else if (WireMarkerTypes.WMRK_SERIES.Equals(legacy.Type))
            {
                var uid = PanMarkSeriesHelper.Instance.GetOrAddSeriesToDocument(id, legacy, document);
                SeriesHolder serHolder = new SeriesHolder
                {
                    Uid = Guid.NewGuid().ToString(),
                    SeriesUid = uid,
                    Style = new BrilaRix.Model.Style(),
                };
                PanMarkConvertHelper.FillStyleWithBackColor(legacy.BackgroudColor, serHolder.Style);
                PanMarkConvertHelper.FillStyleWithForeGroudColor(legacy.ForgroundColor, serHolder.Style);
                PanMarkConvertHelper.FillStyleWithFontProperties(serHolder.Style, legacy.Font);

                paragraph.Content.Add(serHolder);
            }
            else
            {
                throw new PanMarkFileProcessingException("Wire marker type " + legacy.Type.ToString() + " is not supported.");
            }

            prototype.InlineContent.Add(paragraph);
            return prototype;
        }

        /// <summary>
        /// Each series needs labels LabelIdx through LabelIdx + total - 1. Example: LabelIdx 1, 8
        /// values and 3 labels present give rest = 6, which raises the label count to 9.
        /// </summary>
        private void SetupAdditionalLabelsForSeries(PanMarkWireDocument legacy, Document document)
        {
            if (document.Series != null && document.Series.Count() > 0)
            {
                foreach (Series series in document.Series)
                {
                    int totalResults = PanMarkSeriesHelper.Instance.CountTotalSeriesValues(series);
                    int labelIdx = series.LabelIdx;

                    if (document.Labels.Count() < labelIdx + totalResults)
                    {
                        int rest = (labelIdx + totalResults) - document.Labels.Count();
                        GenerateAdditionalLabels(document, legacy, rest);
                    }
                }
            }
        }

        private void GenerateAdditionalLabels(Document document, PanMarkWireDocument legacy, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each new label takes the current count as its Id, which keeps Ids equal to list
                // positions, and is built from the main wire data.
                document.Labels.Add(CreateLabelPrototype(document.Labels.Count(), legacy, document));
            }
        }
    }
}
