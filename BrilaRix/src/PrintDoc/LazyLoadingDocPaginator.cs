/*
 * Presents a list of page indexes as a WPF paginated document and builds each page only when it is
 * requested, by calling PageSource with the stored index. Pages are registered with AddPage, and
 * the page count is always reported as final.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace BrilaRix.PrintDoc
{
    public class LazyLoadingDocPaginator : DocumentPaginator, IDocumentPaginatorSource
    {
        #region Methods

        public PageSource PageSource { get; set; }

        public void AddPage(int index)
        {
            PageIndexes.Add(index);
        }

        /// <summary>
        /// Page numbers are positions in the added list. After AddPage(5) and AddPage(9), page 1 is
        /// built from index 9.
        /// </summary>
        public override DocumentPage GetPage(int pageNumber)
        {
            return PageSource(PageIndexes[pageNumber]);
        }

        public override bool IsPageCountValid { get { return true; } }

        public override int PageCount { get { return PageIndexes.Count; } }

        public override Size PageSize { get; set; }

        public override IDocumentPaginatorSource Source { get { return this; } }

        public DocumentPaginator DocumentPaginator { get { return this; } }

        #endregion

        #region Fields
        protected IList<int> PageIndexes = new List<int>();

        #endregion

    }
}
