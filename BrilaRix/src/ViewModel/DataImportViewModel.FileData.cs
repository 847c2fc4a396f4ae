using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using BrilaRix.Converters;
using BrilaRix.Model.DB;
using BrilaRix.Runtime.ImageDataImport;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The data import's PDF and image sources, its header row and the range the user is still
    /// editing (Pending*), as the smart import and the import wizard pages use them.
    /// </summary>
    public partial class DataImportViewModel
    {
        /// <summary>
        /// The tables found in a PDF file; the user picks the ones to import.
        /// </summary>
        public virtual ObservableCollection<TableItemViewModel> Tables { get; set; } = new ObservableCollection<TableItemViewModel>();

        public IEnumerable<TableItemViewModel> SelectedTables
        {
            get { return Tables.Where(table => table.IsSelected); }
        }

        /// <summary>
        /// Whether the PDF import may go on to its last page: once a table is picked.
        /// </summary>
        public virtual bool PdfCanSelectPage3 { get; set; }

        /// <summary>
        /// Whether a row of the data holds the column names; HeaderRowIndex is that row (0-based).
        /// </summary>
        public virtual bool UseHeaderRow { get; set; }

        public virtual int? HeaderRowIndex { get; set; }

        public virtual int PendingFirstRow { get; set; }

        public virtual int PendingLastRow { get; set; }

        public virtual string PendingFirstColumn { get; set; }

        public virtual string PendingLastColumn { get; set; }

        /// <summary>
        /// Reads the file as its source type says: Excel, delimited text or XML.
        /// </summary>
        public void ReadFileData(IMessageBoxService messageBoxService)
        {
            switch ((FileDBEnum)SelectedDataSource)
            {
                case FileDBEnum.Excel:
                    ReadExcelFile(messageBoxService);
                    break;
                case FileDBEnum.XML:
                    ReadXMLFile(messageBoxService);
                    break;
                case FileDBEnum.Text:
                    ReadDelimitedFile(messageBoxService);
                    break;
            }
        }

        /// <summary>
        /// The tables of the PDF file: each a list of rows, each row a list of cell texts.
        /// </summary>
        public List<List<List<string>>> ReadPDFFile()
        {
            return new Runtime.PdfDataImport.PdfDataImport().GetPdfTableData(FileName);
        }

        /// <summary>
        /// The picked tables one below the other as one grid, as wide as the widest row; missing
        /// cells stay null.
        /// </summary>
        public string[,] ProccessTablesToData(IEnumerable<TableItemViewModel> tables)
        {
            List<List<string>> rows = tables
                .SelectMany(table => table.Rows)
                .Select(row => row.Cells.ToList())
                .ToList();
            int columns = rows.Count == 0 ? 0 : rows.Max(row => row.Count);
            var data = new string[rows.Count, columns];
            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < rows[i].Count; j++)
                {
                    data[i, j] = rows[i][j];
                }
            }
            return data;
        }

        /// <summary>
        /// Reads the text of the image file (OCR) as the grid of data.
        /// </summary>
        public void ProccessImageData()
        {
            using (var ocrService = new OcrService())
            {
                Data = ocrService.ExtractText(FileName);
            }
            Reset();
        }

        public void UpdatePdfCanSelectPage3()
        {
            PdfCanSelectPage3 = SelectedTables.Any();
        }

        /// <summary>
        /// The columns' names until the data gives its own (e.g. those of a saved smart import).
        /// </summary>
        public void UpdateColumnNames(List<string> columnNames)
        {
            ColumnList = columnNames;
        }

        /// <summary>
        /// The name of a column (0-based): its name in ColumnList, else its letters (A, B, ...).
        /// </summary>
        public string GetColumnName(int index)
        {
            if (ColumnList != null && index >= 0 && index < ColumnList.Count)
                return ColumnList[index];
            return StringArrayToDataViewConverter.IntToLetters(Math.Max(0, index));
        }

        /// <summary>
        /// With a header row, takes it out of the data and makes its cells the column names; an
        /// empty cell is named by its letters, and a name met before gets the column's number. The
        /// import range is left as it is.
        /// </summary>
        public void FilterDataByHeaderRowNoStateChange()
        {
            if (!UseHeaderRow || HeaderRowIndex == null || Data == null)
                return;
            int header = HeaderRowIndex.Value;
            int rows = Data.GetLength(0);
            int columns = Data.GetLength(1);
            if (header < 0 || header >= rows)
                return;

            var names = new List<string>(columns);
            var used = new HashSet<string>();
            for (int j = 0; j < columns; j++)
            {
                string name = string.IsNullOrWhiteSpace(Data[header, j])
                    ? StringArrayToDataViewConverter.IntToLetters(j)
                    : Data[header, j].Trim();
                if (!used.Add(name))
                {
                    name = name + " (" + (j + 1) + ")";
                    used.Add(name);
                }
                names.Add(name);
            }

            var filtered = new string[rows - 1, columns];
            for (int i = 0, k = 0; i < rows; i++)
            {
                if (i == header)
                    continue;
                for (int j = 0; j < columns; j++)
                {
                    filtered[k, j] = Data[i, j];
                }
                k++;
            }
            Data = filtered;
            ColumnList = names;
        }
    }
}
