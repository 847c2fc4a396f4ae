/*
 * Turns two-dimensional grids into DataView tables whose columns carry spreadsheet-style letter
 * names. StringArrayToDataViewConverter copies a string grid as is and supplies IntToLetters,
 * which DataItemArrayToDataViewConverter also uses. DataItemArrayToDataViewConverter accepts
 * either a bare DataItem grid or a PreparedData whose StartPoint shifts the first column letter.
 * Both return null for a missing or empty grid, and neither converts back.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Data;
using BrilaRix.Model.LabelEditor;
using BrilaRix.ViewModel;

namespace BrilaRix.Converters
{
    internal class DataItemArrayToDataViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var preparedData = value as PreparedData;
            int offsetRow = 0;
            int offsetColumn = 0;
            int currentRow = 0;
            // For PreparedData, StartPoint.X only seeds the row counter, and StartPoint.Y is the
            // index of the first column letter; with Y = 2 and three columns, the headers are C, D
            // and E.
            if (preparedData != null)
            {
                value = preparedData.Rows;
                currentRow = preparedData.StartPoint.X;
                offsetColumn = offsetRow = preparedData.StartPoint.Y;
            }

            var dataRow = value as DataItem[,];
            // A null grid makes the sum null and so 0. Otherwise rowsCount is X plus the row
            // count, so the loop below still runs once per grid row while dataIndex walks the
            // array from zero.
            int rowsCount = dataRow?.GetLength(0) + currentRow ?? 0;
            if (rowsCount == 0) return null;
            int columnsCount = dataRow.GetLength(1);
            if (columnsCount == 0) return null;

            DataTable dataTable = new DataTable();
            for (; offsetColumn < columnsCount + offsetRow; offsetColumn++)
            {
                dataTable.Columns.Add(new DataColumn(StringArrayToDataViewConverter.IntToLetters(offsetColumn)));
            }

            int dataIndex = 0;
            // Any failure while filling cells, such as a null DataItem whose ToString cannot be
            // called, drops the whole table and returns null.
            try
            {
                while (currentRow < rowsCount)
                {
                    var row = dataTable.NewRow();
                    for (offsetColumn = 0; offsetColumn < columnsCount; offsetColumn++)
                        row[offsetColumn] = dataRow[dataIndex, offsetColumn].ToString();

                    dataTable.Rows.Add(row);
                    currentRow++;
                    dataIndex++;
                }
            }
            catch
            {
                return null;
            }

            return dataTable.DefaultView;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    internal class StringArrayToDataViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string[,] dataRow = value as string[,];
            int rowsCount = dataRow?.GetLength(0) ?? 0;
            if (rowsCount == 0) return null;
            int columnsCount = dataRow.GetLength(1);
            if (columnsCount == 0) return null;

            DataTable dataTable = new DataTable();
            for (int i = 0; i < columnsCount; i++)
            {
                dataTable.Columns.Add(new DataColumn(IntToLetters(i)));
            }

            for (int i = 0; i < rowsCount; i++)
            {
                var row = dataTable.NewRow();
                for (int j = 0; j < columnsCount; j++)
                    row[j] = dataRow[i, j];
                dataTable.Rows.Add(row);
            }


            return dataTable.DefaultView;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps a zero-based index to bijective base-26 letters: 0 is A and 25 is Z. For 26, the
        /// first pass emits A, then 26/26 - 1 = 0 emits another A, giving AA. A negative index
        /// gives an empty string.
        /// </summary>
        public static string IntToLetters(int value)
        {
            string result = string.Empty;
            for (; value >= 0; value /= 26, value--)
                result = (char)((value % 26) + 'A') + result;
            return result;
        }
    }
}
