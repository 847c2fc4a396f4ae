/*
 * Lets the user pick cabinet rack positions on a grid and turns the picked positions into document
 * labels. Each position is named by a two-letter prefix plus a two-digit number, and the
 * constructor builds the 9900 names AA01 through DV99 in SelectBoxLabels. Cabinets is a matrix of
 * 99 number rows by 100 prefix columns, where a cell holds "" when picked and null when not.
 * AddLabels and DeleteLabels apply a range from the select boxes, while MarkSelectedItems toggles
 * clicked cells; both keep LabelsList, the cell colors and Cabinets in step. After each change
 * Labels is rebuilt as six-column rows, and FillWithContent turns LabelsList into one Label per
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Utils;
using Label = BrilaRix.Model.Label;
using Messages = BrilaRix.Resources.Localization.Messages.Resources;


namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    [POCOViewModel]
    public class CabinetLocationViewModel : AbstractNavigationViewModel, IDataGenerator
    {
        private DataGridUtils _dataGridUtils = DataGridUtils.Instance();

        /// <summary>
        /// AlphabetSize counts prefixes (grid columns) and NumberSize counts numbers per prefix
        /// (grid rows); their product, 9900, is the number of selectable names.
        /// </summary>
        private int AlphabetSize = 100;
        private int NumberSize = 99;
        /// <summary>
        /// Prefix for each Cabinets column: index 0 is AA, 25 is AZ, 26 is BA and 99 is DV.
        /// </summary>
        private string[] Alphabet;

        private int labelsColumsSize = 6;
        /// <summary>
        /// Picked names, kept sorted and without duplicates; PrepareLabelsArray and GenerateLabels
        /// read it in that order.
        /// </summary>
        public SortedSet<string> LabelsList = new SortedSet<string>();
        
        /// <summary>
        /// Looked up through GetService on each access rather than cached.
        /// </summary>
        protected IMessageBoxService MessageService
        {
            get { return this.GetService<IMessageBoxService>(); }
        }
        
        /// <summary>
        /// Selection map indexed [number row, prefix column]: "" marks a picked position and null
        /// an unpicked one.
        /// </summary>
        public virtual string[,] Cabinets { get; set; }

        public virtual string[,] Labels { get; set; }

        public List<string> SelectBoxLabels { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }

        /// <summary>
        /// IsRackValid checks only these texts against SelectBoxLabels, while the range itself is
        /// taken from StartIndex and EndIndex.
        /// </summary>
        public string Rack { get; set; }

        public string RackTo { get; set; }

        public CabinetLocationViewModel()
        {
            this.Alphabet = this.GenerateAlphabet(this.AlphabetSize);
            // This yields 9900 names plus one trailing slot left null, which the next statement
            // removes.
            this.SelectBoxLabels = new List<string>(this.GenerateLabels(this.AlphabetSize * this.NumberSize));
            this.SelectBoxLabels.RemoveAll(item => item == null);
            this.Labels = new string[1, this.labelsColumsSize];
            this.Cabinets = new string[this.NumberSize, this.AlphabetSize];
        }

        /// <summary>
        /// Builds two-letter prefixes in order, one per slot from 0 to size - 1 (AA through DV for
        /// size 100), in an array one slot longer than size.
        /// </summary>
        private string[] GenerateAlphabet(int size)
        {
            var alphabet = new string[size + 1];

            int index = 0;
            for (char firstLetter = 'A'; firstLetter <= 'Z'; firstLetter++)
            {
                for (char secondLetter = 'A'; secondLetter <= 'Z'; secondLetter++)
                {
                    alphabet[index] = firstLetter.ToString() + secondLetter.ToString();

                    if (index >= size)
                    {
                        break;
                    }
                    index++;
                }
            }

            return alphabet;
        }

        /// <summary>
        /// Produces names in prefix-major order, 99 per prefix (AA01 to AA99, then AB01 and so on),
        /// so name i has prefix i / 99 and number i % 99 + 1. For size 9900 it stops after 100
        /// prefixes, with slots 0 to 9899 filled and the last slot null.
        /// </summary>
        private string[] GenerateLabels(int size)
        {
            var strings = new string[size + 1];

            var index = 0;
            for (var firstLetter = 'A'; firstLetter <= 'Z'; firstLetter++)
            {
                for (var secondLetter = 'A'; secondLetter <= 'Z'; secondLetter++)
                {
                    // This bare prefix is overwritten by the first numbered name in the loop
                    // below; it only serves to build prefix.
                    strings[index] = firstLetter.ToString() + secondLetter.ToString();
                    var prefix = strings[index];
                    for (var j = 0; j < this.NumberSize; j++)
                    {
                        strings[index++] = prefix + this.PrepareNumber(j);
                    }

                    // The check runs only after a whole prefix, so the array always ends on a
                    // complete block of 99 names.
                    if (index >= size - 1)
                    {
                        return strings;
                   }
                }
            }

            return strings;
        }

        

        /// <summary>
        /// Adds the inclusive range between StartIndex and EndIndex to LabelsList, colors those
        /// cells blue and marks them in Cabinets; names already present stay once. If Rack or
        /// RackTo is not a known name, only an error box is shown.
        /// </summary>
        public void AddLabels(DataGrid grid)
        {
            if (IsRackValid())
            {
                List<string> tmpList;

                if (this.StartIndex <= this.EndIndex)
                {
                    // If user selects START > STOP then we need to change order
                    tmpList = this.SelectBoxLabels.GetRange(this.StartIndex, this.EndIndex - this.StartIndex + 1);
                }
                else
                {
                    // With reversed bounds, StartIndex 3 and EndIndex 1 give GetRange(1, 3), the
                    // names at indexes 1 to 3 (AA02 to AA04).
                    tmpList = this.SelectBoxLabels.GetRange(this.EndIndex, this.StartIndex - this.EndIndex + 1);
                }

                // A new SortedSet replaces the old one, merging the range into the existing picks
                // and dropping duplicates.
                this.LabelsList = new SortedSet<string>(this.LabelsList.Concat(tmpList));
                this.PrepareLabelsArray(this.LabelsList);

                // The bounds are ordered again because GenerateLabelsPosition collects nothing
                // when end is below start.
                if (this.StartIndex <= this.EndIndex)
                {
                    this.SelectLabels(grid, this.StartIndex, this.EndIndex, true);
                }
                else
                {
                    this.SelectLabels(grid, this.EndIndex, this.StartIndex, true);
                }
                

                this.RaisePropertyChanged(x => x.Labels);
            }
            else
            {
                this.MessageService.Show(Messages.InvalidSpecifiedRackRange, Controls.ERROR, MessageBoxButton.OK);
            }
            
            
        }

        /// <summary>
        /// Mirror of AddLabels: removes the range's names from LabelsList, turns their cells white
        /// and clears them in Cabinets, including positions in the range that were never picked.
        /// </summary>
        public void DeleteLabels(DataGrid grid)
        {
            if (IsRackValid())
            {
                List<string> tmpList;

                if (this.StartIndex <= this.EndIndex)
                {
                    // If user selects START > STOP then we need to change order
                    tmpList = this.SelectBoxLabels.GetRange(this.StartIndex, this.EndIndex - this.StartIndex + 1);
                }
                else
                {
                    tmpList = this.SelectBoxLabels.GetRange(this.EndIndex, this.StartIndex - this.EndIndex + 1);
                }

                var list = new List<string>(this.LabelsList);

                list.RemoveAll(x => tmpList.Contains(x));

                this.LabelsList = new SortedSet<string>(list);
                this.PrepareLabelsArray(this.LabelsList);

                if (this.StartIndex <= this.EndIndex)
                {
                    this.SelectLabels(grid, this.StartIndex, this.EndIndex, false);
                }
                else
                {
                    this.SelectLabels(grid, this.EndIndex, this.StartIndex, false);
                }

                this.RaisePropertyChanged(x => x.Labels);
            }
            else
            {
                this.MessageService.Show(Messages.InvalidSpecifiedRackRange, Controls.ERROR, MessageBoxButton.OK);
            }
            
        }

        /// <summary>
        /// Rack and RackTo are not virtual, so the POCO view model does not notify for them and the
        /// changes are raised by hand.
        /// </summary>
        public void ClearRacks()
        {
            this.Rack = "";
            this.RackTo = "";
            this.RaisePropertyChanged(x => x.Rack);
            this.RaisePropertyChanged(x => x.RackTo);
        }

        public void MoreConfiguration(DevExpress.Xpf.LayoutControl.LayoutGroup group)
        {
            if (group.Visibility == System.Windows.Visibility.Collapsed)
            {
                group.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                group.Visibility = System.Windows.Visibility.Collapsed;
            }
            
            
        }

        /// <summary>
        /// A null or empty Rack fails, since SelectBoxLabels holds no null or empty entries.
        /// </summary>
        protected bool IsRackValid()
        {
            // If user selects START > STOP then this is also valid
            return this.SelectBoxLabels.Contains(this.Rack) && this.SelectBoxLabels.Contains(this.RackTo);
        }

        /// <summary>
        /// Flips the base class's SelectedTab between 0 and 1; any value other than 1 becomes 1.
        /// </summary>
        public void Test(DataGrid dataGrid)
        {
            this.SelectedTab = this.SelectedTab == 1 ? 0 : 1;
        }

        /// <summary>
        /// Each selected cell is toggled, so picked cells become unpicked and the rest become
        /// picked; Labels is rebuilt once after all toggles.
        /// </summary>
        public void MarkSelectedItems(IList<DataGridCellInfo> selectedCells)
        {
            foreach (var cellInfo in selectedCells)
            {
                PrepareCellInfo(cellInfo);
            }

            PrepareLabelsArray(this.LabelsList);
            this.RaisePropertyChanged(x => x.Labels);
        }

        /// <summary>
        /// Toggles one cell whose name is the column's prefix plus the row's number, so row 0,
        /// column 1 is AB01; the cell color, LabelsList and Cabinets change together.
        /// </summary>
        protected void PrepareCellInfo(DataGridCellInfo dataGridCellInfo)
        {
            var dataGridCell = this._dataGridUtils.GetDataGridCell(dataGridCellInfo);
            var rIndex = this._dataGridUtils.GetRowIndex(dataGridCell);
            var cIndex = this._dataGridUtils.GetColumnIndex(dataGridCell);

            if (this.Cabinets[rIndex, cIndex] == null)
            {
                dataGridCell.Background = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                this.LabelsList.Add(this.Alphabet[cIndex] + this.PrepareNumber(rIndex));

                this.Cabinets[rIndex, cIndex] = "";

            }
            else
            {
                dataGridCell.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
                this.LabelsList.Remove(this.Alphabet[cIndex] + this.PrepareNumber(rIndex));

                this.Cabinets[rIndex, cIndex] = null;
            }
        }

        /// <summary>
        /// begin and end are inclusive SelectBoxLabels indexes. Each position's cell is colored and
        /// marked in Cabinets, but LabelsList is left to the caller.
        /// </summary>
        public void SelectLabels(DataGrid grid, int begin, int end, bool select)
        {
            var positions = this.GenerateLabelsPosition(begin, end);

            foreach (var pair in positions)
            {
                var cell = this._dataGridUtils.GetCell(grid, this._dataGridUtils.GetRow(grid, pair.Key), pair.Value);

                cell.Background =
                    new SolidColorBrush(select ? System.Windows.Media.Colors.Blue : System.Windows.Media.Colors.White);

                this.Cabinets[pair.Key, pair.Value] = select ? "" : null;
            }
        }

        /// <summary>
        /// Maps SelectBoxLabels indexes start to end onto (row, column) cells by walking the same
        /// prefix-major order. Row is the number's position within its prefix and column counts
        /// prefixes so far, so index 100 (AB02) gives (1, 1).
        /// </summary>
        private List<KeyValuePair<int, int>> GenerateLabelsPosition(int start, int end)
        {
            var index = 0;
            var secondLetterIndex = 0;
            var nrInOneRow = 0;

            var pairs = new List<KeyValuePair<int, int>>();

            for (var firstLetter = 'A'; firstLetter <= 'Z'; firstLetter++)
            {
                for (var secondLetter = 'A'; secondLetter <= 'Z'; secondLetter++)
                {
                    for (var number = 0; number < this.NumberSize; number++)
                    {
                        if (index >= start)
                        {
                            pairs.Add(new KeyValuePair<int, int>(nrInOneRow, secondLetterIndex));
                        }

                        if (index == end)
                        {
                            return pairs;
                        }

                        nrInOneRow++; ++index;
                    }

                    // secondLetterIndex is not reset per first letter, so it keeps counting across
                    // all prefixes and matches the Cabinets column.
                    nrInOneRow = 0;
                    secondLetterIndex++;
                }
            }

            return pairs;
        }

        /// <summary>
        /// Turns a zero-based row into a two-digit number: 0 gives 01, 8 gives 09 and 98 gives 99.
        /// </summary>
        protected string PrepareNumber(int nr)
        {
            nr++;
            if (nr < 10)
            {
                return 0.ToString() + nr.ToString();
            }
            else
            {
                return nr.ToString();
            }
        }

        /// <summary>
        /// Lays the sorted names row by row into a matrix six wide: 8 names make 2 rows, the second
        /// holding 2 names and 4 nulls. An empty set yields one empty row instead of a matrix with
        /// no rows.
        /// </summary>
        private void PrepareLabelsArray(SortedSet<string> labels)
        {
            if (labels.IsEmpty())
            {
                this.Labels = new string[1, this.labelsColumsSize];
                return;
            }

            this.Labels = new string[DivideRoundingUp(labels.Count, this.labelsColumsSize), this.labelsColumsSize];

            var col = 0;
            var row = 0;
            foreach (var label in labels)
            {
                this.Labels[row, col++] = label;

                if (col == this.labelsColumsSize)
                {
                    col = 0;
                    row++;
                }
            }
        }

        /// <summary>
        /// Ceiling division: 8 and 6 give quotient 1 with remainder 2, so the result is 2.
        /// </summary>
        private static int DivideRoundingUp(int x, int y)
        {
            int remainder;
            var result = Math.DivRem(x, y, out remainder);

            if (remainder != 0)
            {
                return result + 1;
            }
            return result;
        }

        /// <summary>
        /// Replaces the document's labels with ones built from LabelsList and returns the same
        /// document.
        /// </summary>
        public Document FillWithContent(Document document)
        {
            document.Labels = this.GenerateLabels();
            return document;
        }

        /// <summary>
        /// Builds one Label per picked name in sorted order, each with a single paragraph holding
        /// the name as a text part.
        /// </summary>
        public List<Label> GenerateLabels()
        {
            var labelsList = new List<Label>();

            foreach(var labelName in this.LabelsList)
            {
                labelsList.Add(new Label()
                {
                    InlineContent = new List<ContentItem>()
                    {
                        new Paragraph()
                        {
                            Content = new List<ContentItem>()
                            {
                                new TextPart()
                                {
                                    Text = labelName
                                }
                            }
                        }
                    }

                });
            }

            return labelsList;
        }
    }
}
