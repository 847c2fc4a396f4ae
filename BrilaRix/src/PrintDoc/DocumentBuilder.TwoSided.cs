using System.Collections.Generic;
using Label = BrilaRix.Model.Label;

namespace BrilaRix.PrintDoc
{
    public partial class DocumentBuilder
    {
        /// <summary>
        /// Continuous heat-shrink tube on a two-sided CAB printer prints each label's two sides
        /// one after the other. The document holds the fronts in its first half and the backs in
        /// its second half; they are interleaved: front 1, back 1, front 2, back 2, ... A missing
        /// back is left out.
        /// </summary>
        protected Model.Document LoadDocumentTwoSided()
        {
            List<Label> labels = _document.Labels;
            if (labels == null || labels.Count < 2)
                return _document;

            int half = (labels.Count + 1) / 2;
            var interleaved = new List<Label>(labels.Count);
            for (int i = 0; i < half; i++)
            {
                interleaved.Add(labels[i]);
                if (half + i < labels.Count)
                    interleaved.Add(labels[half + i]);
            }
            _document.Labels = interleaved;
            return _document;
        }
    }
}
