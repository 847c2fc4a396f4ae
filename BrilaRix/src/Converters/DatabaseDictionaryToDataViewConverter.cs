/*
 * Builds a DataView from a column-oriented dictionary, where each key is a column name and each
 * list holds that column's values in row order, and returns null when there is nothing to show.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BrilaRix.Converters
{
	class DatabaseDictionaryToDataViewConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Ensure you are getting the right type from the ViewModel
			if (!(value is Dictionary<string, List<object>> tableDictionary))
				return null;

			if (tableDictionary.Count == 0 || tableDictionary.Values.FirstOrDefault()?.Count == 0)
				return null;
			

			var dataTable = new DataTable();

			// Add columns
			foreach (var column in tableDictionary.Keys)
			{
				dataTable.Columns.Add(new DataColumn(column));
			}

			// Populate rows
			int rowCount = tableDictionary.Values.First().Count;
			for (int i = 0; i < rowCount; i++)
			{
				var newRow = dataTable.NewRow();
				foreach (var column in tableDictionary.Keys)
				{
					newRow[column] = tableDictionary[column][i];
				}
				dataTable.Rows.Add(newRow);
			}

			return dataTable.DefaultView;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
