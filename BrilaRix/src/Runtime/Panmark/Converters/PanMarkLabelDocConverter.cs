/*
 * Turns a parsed PanMark label document into a Project that holds one new Document built from the
 * given format. ConvertPanMarkLabel builds a Label for each label slot, and SetupLabels places
 * those labels by id into document.Labels. SetupAdditionalLabelsForSeries then appends labels
 * until each series on the document has a label for every one of its values. Each label made by
 * CreateLabelPrototype gets its own converted copy of the permanent and range items. Items and
 * text from the matching LabelList entry are then added on top of that. One shared converter is
 * exposed through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Model.Items;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public partial class PanMarkLabelDocConverter
    {
        private static readonly object SyncRoot = new object();

        private static volatile PanMarkLabelDocConverter _instance;
        private PanMarkLabelDocConverter()
        {
        }

        public static PanMarkLabelDocConverter Instance
        {
            get
            {
                // The null check runs again under the lock so that two threads which both passed
                // the outer check create only one instance. The volatile field makes the unlocked
                // outer read see a fully built object.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new PanMarkLabelDocConverter();
                    }
                }
                return _instance;
            }
        }

        public Project ConvertPanMarkDocument(PanMarkLabelDocument legacy, Format format)
        {
            Document document = DocumentGenerator.GenerateEmptyDocument(format);
            // Series starts empty. SetupAdditionalLabelsForSeries later reads whatever series the
            // document holds after label conversion, and that conversion passes document into
            // every item conversion.
            document.Series = new List<Series>();

            List<Label> labels = ConvertPanMarkLabel(legacy, document);
            // The order of these calls matters. SetupAdditionalLabelsForSeries compares series
            // needs against document.Labels.Count, so the converted labels must already be in
            // place.
            SetupLabels(document.Labels, labels, legacy);
            SetupAdditionalLabelsForSeries(legacy, document);

            Project project = new Project { Documents = new List<Document>() { document } };

            return project;
        }

        public List<Label> ConvertPanMarkLabel(PanMarkLabelDocument legacy, Document document)
        {
            List<Label> labels = new List<Label>();
            // Slots 0 to LabelCount-1 are filled in advance, so a label missing from LabelList
            // still exists and carries the shared items.
            for (int i = 0; i < legacy.LabelCount; i++)
            {
                labels.Add(CreateLabelPrototype(i, legacy, document));
            }

            if (legacy.LabelList != null && legacy.LabelList.Count() > 0)
            {
                foreach (var legacyLabel in legacy.LabelList)
                {
                    // Legacy label ids start at one and document ids start at zero, so legacy Id 3
                    // matches the prototype with Id 2. An id beyond LabelCount gets a new
                    // prototype instead.
                    Label docLabel = labels.Find((x) => x.Id.Value.Equals((legacyLabel.Id - 1)));
                    if (docLabel == null)
                    {
                        docLabel = CreateLabelPrototype((legacyLabel.Id - 1), legacy, document);
                        labels.Add(docLabel);
                    }
                    if (legacyLabel.ItemList != null && legacyLabel.ItemList.Count() > 0)
                    {
                        foreach (var i in legacyLabel.ItemList)
                        {
                            PanMarkItemConverter.Instance.ConvertItem(docLabel.Id.Value, i, document, legacy ,docLabel.FloatingObjects);
                        }
                    }
                    if (legacyLabel.Text != null)
                    {
                        if (docLabel.InlineContent == null) { docLabel.InlineContent = new List<ContentItem>(); }
                        // A label with text is aligned to the top, and getContent fills its
                        // InlineContent from that text.
                        docLabel.Style.VerticalAlign = "top";
                        getContent(legacyLabel.Text, docLabel.InlineContent);
                    }
                    labels.Add(docLabel);
                }
            }
            return labels;
        }

        protected Label CreateLabelPrototype(int id, PanMarkLabelDocument legacy, Document document)
        {
            // Permanent items are converted first and range items second. Both go into this
            // label's own FloatingObjects list, and the item converter receives this label's id.
            Label label = new Label { Id = id, FloatingObjects = new List<ContentItem>(), InlineContent = new List<ContentItem>(), Style = new Style() };
            if (legacy.PermanentItemList != null && legacy.PermanentItemList.Count() > 0)
            {
                foreach (var i in legacy.PermanentItemList)
                {
                    PanMarkItemConverter.Instance.ConvertItem(id, i, document, legacy , label.FloatingObjects);
                }
            }
            if (legacy.RangesItemList != null && legacy.RangesItemList.Count() > 0)
            {
                foreach (var i in legacy.RangesItemList)
                {
                    PanMarkItemConverter.Instance.ConvertItem(id, i, document, legacy, label.FloatingObjects);
                }
            }
            return label;
        }

        private void SetupLabels(List<Label> documentLabels, List<Label> legacyConvertedLabels, PanMarkLabelDocument legacy)
        {
            // Labels are placed in ascending id order. When an id lies past the end of the list,
            // filler labels are appended until that slot exists; each filler has Id equal to its
            // position, empty content and no Style. Example: with 1 label and id 3, fillers 1, 2
            // and 3 are added, then slot 3 is replaced. A negative id skips the loop, and the
            // indexer then throws ArgumentOutOfRangeException.
            foreach (var x in legacyConvertedLabels.OrderBy((x) => x.Id.Value))
            {
                int id = x.Id.Value;
                var documentLabel = documentLabels.ElementAtOrDefault(id);
                while (documentLabel == null && documentLabels.Count <= id) {
                    Label label = new Label { Id = documentLabels.Count, InlineContent = new List<ContentItem>(), FloatingObjects = new List<ContentItem>() };
                    documentLabels.Add(label);
                }
                documentLabels[id] = x;
            }
        }

        private void SetupAdditionalLabelsForSeries(PanMarkLabelDocument legacy, Document document)
        {
            if (document.Series != null && document.Series.Count() > 0)
            {
                foreach (var it in document.Series)
                {
                    // Example: with 4 labels, LabelIdx 2 and 5 values, the series needs 7 labels,
                    // so 3 prototypes with ids 4, 5 and 6 are appended. Each later series is
                    // compared against the count that has already grown.
                    int seriesValueCount = PanMarkSeriesHelper.Instance.CountTotalSeriesValues(it);
                    int startingLabelIdx = it.LabelIdx;
                    if (document.Labels.Count() < startingLabelIdx + seriesValueCount)
                    {
                        int labelAboveSize = (startingLabelIdx + seriesValueCount) - document.Labels.Count();
                        GenerateAdditionalLabels(document, legacy, labelAboveSize);
                    }
                }
            }
        }

        private void GenerateAdditionalLabels(Document document, PanMarkLabelDocument legacy, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The id of each new label equals its index in the list. The label gets the same
                // permanent and range items as every other prototype.
                document.Labels.Add(CreateLabelPrototype(document.Labels.Count(), legacy, document));
            }
        }
    }
}
