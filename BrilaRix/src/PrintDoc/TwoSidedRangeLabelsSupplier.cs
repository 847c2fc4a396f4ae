/*
 * Serves labels from a face supplier until it runs out, then switches to the back supplier, so one
 * consumer can print both sides in turn. A single null returned from GetLabels marks the switch.
 */
using System.Collections.Generic;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Renderers;
using BrilaRix.ViewModel;

namespace BrilaRix.PrintDoc
{
    public class TwoSidedRangeLabelsSupplier: ILabelsSupplier
    {
        #region Fields

        protected ILabelsSupplier Face;
        protected ILabelsSupplier Back;
        private readonly int _count;
        private int _returned;

        #endregion


        #region Properties

        public ProgressDialogViewModel ProgressDialogViewModel { get; set; }

        #endregion


        #region Constructors

        public TwoSidedRangeLabelsSupplier(int count, ILabelsSupplier face, ILabelsSupplier back)
        {
            _count = count;
            Face = face;
            Back = back;
        }

        #endregion


        #region Methods

        public List<Label> GetLabels(int labelsCount)
        {
            try
            {
                // Once Face and Back are the same object, this check no longer switches, and later
                // calls read the back supplier directly.
                if(labelsCount <= 0 || (!Face.HasMore() && Face != Back))
                {
                    Face = Back;
                    return null;
                }
                var result = Face.GetLabels(labelsCount);

                _returned += result.Count;
                return result;
            }
            finally
            {
                if (ProgressDialogViewModel != null)
                {
                    // _returned counts labels from both suppliers; with _count 200 and 50
                    // returned, progress is 25.
                    ProgressDialogViewModel.JobProgress = (int)(100 * _returned / (float)_count);
                }
            }
        }
        
        public bool HasMore()
        {
            return Face.HasMore();
        }
        
        public Label CurrentLabel()
        {
            return Face.CurrentLabel();
        }

        #endregion
    }
}
