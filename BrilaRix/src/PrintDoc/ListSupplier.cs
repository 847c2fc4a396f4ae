/*
 * Serves labels from a fixed list in order, first in first out. The list is copied into a queue of
 * clones at construction, so handing out labels leaves the caller's list untouched. Null entries
 * stay null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc
{
    internal class ListSupplier : ILabelsSupplier
    {
        #region Constructors

        public ListSupplier(List<Label> labels)
        {
            _labels = new Queue<Label>(
                labels.Select(label => label != null ? label.Clone() : null));
        }

        #endregion

        #region Methods

        public List<Label> GetLabels(int labelsCount)
        {
            var result = new List<Label>();
            // Asking for more labels than remain returns only what is left, and an empty list when
            // nothing is left.
            var count = Math.Min(labelsCount, _labels.Count);
            for (int i = 0; i < count; i++)
            {
                result.Add(_labels.Dequeue());
            }
            return result;
        }

        public bool HasMore()
        {
            return _labels.Count > 0;
        }

        public Label CurrentLabel()
        {
            return _labels.Count > 0 ? _labels.Peek() : null;
        }

        #endregion

        private readonly Queue<Label> _labels;
    }
}
