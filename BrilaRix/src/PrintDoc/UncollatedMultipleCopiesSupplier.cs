/*
 * Repeats each label the given number of copies in a row before moving to the next, cloning every
 * copy. Padding nulls from the wrapped supplier are repeated like labels. The first batch
 * therefore reads extra entries and then trims them, leaving one padding run.
 */
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc
{
    public class UncollatedMultipleCopiesSupplier : ILabelsSupplier
    {
        #region Fields

        private ILabelsSupplier _labelsSupplier;
        private int _copies;
        private Label _current;
        /// <summary>
        /// Starts equal to _copies, so the first read fetches a label.
        /// </summary>
        private int _curCopy;
        private int _padding;

        #endregion

        #region Properties

        private int Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        #endregion

        #region Constructors

        public UncollatedMultipleCopiesSupplier(ILabelsSupplier labelsSupplier, int copies, int paddings)
        {
            _labelsSupplier = labelsSupplier;
            _curCopy = _copies = copies;
            Padding = paddings;
        }

        #endregion


        #region Methods

        public List<Label> GetLabels(int labelsCount)
        {
            // With 3 copies and 2 padding entries, a request for 4 becomes 8: six nulls and two
            // copies of the first label. The first four are then removed, leaving two nulls and
            // two label copies.
            labelsCount += Padding*(_copies - 1);
            var result = new List<Label>();
            for (int i = 0; i < labelsCount; i++)
            {
                if (!ReadLabel(result))
                {
                    break;
                }
            }

            if (result.Any(i => i == null) && result != null)
            {
                // Removes the extra padding repeats so that one padding run is left; the padding
                // comes in this first batch only, so later batches read no extra labels.
                result.RemoveRange(0, Padding*(_copies - 1));
                Padding = 0;
            }
            return result;
        }
        

        /// <summary>
        /// Returns false only when the current label's copies are used up and the wrapped supplier
        /// is empty.
        /// </summary>
        public bool ReadLabel(List<Label> result)
        {
            if (_curCopy >= _copies)
            {
                if (!_labelsSupplier.HasMore())
                {
                    return false;
                }
                _current = _labelsSupplier.GetLabels(1)[0];
                _curCopy = 0;
            }
            result.Add(_current != null ? _current.Clone() : null);
            _curCopy++;
            return true;
        }

        public bool HasMore()
        {
            return _labelsSupplier.HasMore() || _curCopy < _copies;
        }

        public Label CurrentLabel()
        {
            if (HasMore())
            {
                var result = new List<Label>();
                ReadLabel(result);
                // Undoing the count makes the next GetLabels read the peeked copy again. The
                // original label is returned, not a clone.
                _curCopy--;
                return _current;
            }
            return null;
        }

        #endregion
    }
}
