using System.Collections.Generic;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// Finds the input items of a document, label by label: floating ones by their object index,
    /// inline ones by paragraph and part index. Each becomes one InputData holding its value.
    /// </summary>
    public class InputDataCollector
    {
        public List<InputData> Data { get; private set; }

        /// <summary>
        /// Data starts empty. It is filled only by Collect, never from the document passed in here.
        /// </summary>
        public InputDataCollector(Document document)
        {
            Data = new List<InputData>();
        }

        public void Collect(Document document)
        {
            // Cleared first, so repeated calls replace the results instead of appending. A null
            // document or null Labels leaves Data empty.
            Data.Clear();
            if (document?.Labels == null)
                return;

            for (int labelIndex = 0; labelIndex < document.Labels.Count; labelIndex++)
            {
                Label label = document.Labels[labelIndex];
                if (label.FloatingObjects != null)
                {
                    for (int objectIndex = 0; objectIndex < label.FloatingObjects.Count; objectIndex++)
                    {
                        // Floating items are keyed by label and object index. Inline items are
                        // keyed by label, paragraph and part index, using the other InputData
                        // constructor.
                        if (label.FloatingObjects[objectIndex] is InputItem input)
                            Data.Add(new InputData(labelIndex, objectIndex, input.Value) { Item = input });
                    }
                }
                if (label.InlineContent == null)
                    continue;
                for (int paragraphIndex = 0; paragraphIndex < label.InlineContent.Count; paragraphIndex++)
                {
                    // Entries that are not paragraphs, or have no content, are skipped but still
                    // use up an index. That way the indexes keep addressing the item in its own
                    // list.
                    var paragraph = label.InlineContent[paragraphIndex] as Paragraph;
                    if (paragraph?.Content == null)
                        continue;
                    for (int partIndex = 0; partIndex < paragraph.Content.Count; partIndex++)
                    {
                        if (paragraph.Content[partIndex] is InputItem input)
                            Data.Add(new InputData(labelIndex, paragraphIndex, partIndex, input.Value) { Item = input });
                    }
                }
            }
        }
    }
}
