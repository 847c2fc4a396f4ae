/*
 * Repeats a whole sequence of labels a given number of times, one complete pass after another. It
 * starts with a supplier from the factory. When that supplier runs out, it asks the factory for a
 * fresh one and counts down the remaining copies.
 */
using System;
using System.Collections.Generic;
using BrilaRix.Model;
using BrilaRix.ViewModel;

namespace BrilaRix.PrintDoc
{
    public class CollatedMultipleCopiesLabelsSupplier : ILabelsSupplier
    {
        #region Fields

        private ILabelsSupplier _labelsSupplier;
        private readonly Func<ILabelsSupplier> _supplierFactory;
        private int _copies;
        /// <summary>
        /// The copy count as given, used to tell the first pass from later ones.
        /// </summary>
        private readonly int _r_copies;

        #endregion

        #region Constructors

        public CollatedMultipleCopiesLabelsSupplier(Func<ILabelsSupplier> supplierFactory, int copies)
        {
            _supplierFactory = supplierFactory;
            _labelsSupplier = supplierFactory();
            _copies = _r_copies = copies;
        }

        #endregion

        #region Methods

        public List<Label> GetLabels(int labelsCount)
        {
            // Returns null instead of an empty list when the supplier was built with zero or fewer
            // copies.
            if(_copies <= 0) return null;
            var result = new List<Label>();
            var tempList = new List<Label>();
            while(result.Count < labelsCount)
            {
                //if current supplier finished - clone it
                if(!_labelsSupplier.HasMore())
                {
                    if(_copies <= 1) return result;
                    // The exhausted supplier is swapped for a fresh one. With copies = 3 this
                    // happens twice, leaving _copies at 1, after which an exhausted supplier ends
                    // the batch.
                    nextSupplier();
                }

                //first pass - then should simply return all labels from current supplier
                if(_copies == _r_copies)
                    result.AddRange(_labelsSupplier.GetLabels(labelsCount - result.Count));
                    //second or more passes - should return paginated labels
                else
                {
                    // After the first pass null entries are dropped, so padding nulls from the
                    // supplier appear only in the first pass.
                    tempList.AddRange(_labelsSupplier.GetLabels(labelsCount - result.Count));
                    tempList.RemoveAll(item => item == null);
                    result.AddRange(tempList);
                    tempList.Clear();
                }
            }
            return result;
        }

        protected void nextSupplier(){
            _copies--;
            _labelsSupplier = _supplierFactory();
        }

        public bool HasMore(){
            return _labelsSupplier.HasMore() || _copies > 1;
        }

        public Label CurrentLabel()
        {
            if(HasMore())
            {
                //if current supplier finished - clone it
                if(!_labelsSupplier.HasMore()) nextSupplier();
                return _labelsSupplier.CurrentLabel();
            }
            return null;
        }

        #endregion
    }
}
