/*
 * Supplies labels for a run of consecutive indexes, fetching them in chunks of pageSize through
 * the label actualizer delegate. Labels fetched beyond what a caller asked for are kept in _rest
 * and served first on the next call, after any null padding entries added at construction.
 * GetLabels also updates an optional progress view with the share of indexes read so far.
 */
using System;
using System.Collections.Generic;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Renderers;
using BrilaRix.ViewModel;

namespace BrilaRix.PrintDoc
{
    public class RangeLabelsSupplier : ILabelsSupplier
    {
        public int Count
        {
            // The number of indexes not yet read, never below zero.
            get { return _count <= 0 ? 0 : _count; }
        }

        #region Fields

        private readonly int _start;
        private int _current;
        private int _count;
        private readonly int _pageSize;
        private readonly List<Label> _rest = new List<Label>();
        private readonly LabelActualizer _labelActualizer;

        #endregion

        #region Properties

        public ProgressDialogViewModel ProgressDialogViewModel { get; set; }

        #endregion
        
        #region Constructors

        public RangeLabelsSupplier(int start, int count, int pageSize, LabelActualizer labelActualizer, int padding = 0)
        {
            _start = _current = start;
            _count = count;
            _labelActualizer = labelActualizer;
            _pageSize = pageSize;
            HandlePaddingLabels(padding);
        }

        #endregion

        #region Methods

        protected void HandlePaddingLabels(int padding)
        {
            for (int i = 0; i < padding; i++)
            {
                _rest.Add(null);                
            }
        }

        public Label CurrentLabel()
        {
            //retrieve new portion of labels
            if(_rest.Count == 0) Read(_rest);

            return _rest.Count > 0 ? _rest[0] : null;
        }

        public List<Label> GetLabels(int labelsCount)
        {
            try
            {
                var result = new List<Label>();
                DebugUtil.GetInstance().Assert(labelsCount > 0, "");
                if (_rest.Count > 0)
                {
                    int count = Math.Min(_rest.Count, labelsCount);
                    result.AddRange(_rest.GetRange(0, count));
                    _rest.RemoveRange(0, count);
                    if (labelsCount == count)
                    {
                        return result;
                    }
                }
                while ((result.Count < labelsCount) && (_count > 0))
                {
                    // Each read appends a whole chunk, and the extra labels move to _rest. For
                    // labelsCount 4 and pageSize 10, one read gives 10 labels, 4 are returned and
                    // 6 are kept.
                    Read(result);
                    if (result.Count >= labelsCount)
                    {
                        var count = result.Count - labelsCount;
                        _rest.AddRange(result.GetRange(labelsCount, count));
                        result.RemoveRange(labelsCount, count);
                    }
                }
                return result;
            }
            finally
            {
                if(ProgressDialogViewModel != null)
                {
                    var processed = _current - _start;
                    // Progress is the share of indexes read. Starting with 100 labels, after
                    // reading 20 it is 100*20/(80+20) = 20.
                    ProgressDialogViewModel.JobProgress = (int) ((100*processed)/(float) (_count + processed));
                }
                
            }
        }

        public bool HasMore()
        {
            if (_rest.Count > 0)
            {
                return true;
            }
            if(_count <= 0)
                return false;
            //retrieve new portion of labels
            do
            {
                Read(_rest);
            } while (_rest.Count == 0 && _count > 0);
            return _rest.Count > 0;
        }

        private void Read(List<Label> result)
        {
            var count = Math.Min(_pageSize, _count);
            // Position and remaining count move on by the chunk size whatever the delegate added.
            _labelActualizer(null, _current, count, result);
            _current += count;
            _count -= count;
        }

        #endregion
    }
}
