// Stand-in for ExcelDataReader 2.x (namespace Excel): the readers the program opens on a
// workbook stream and their AsDataSet, handed on to ExcelDataReader 3.6. As in 2.x without
// IsFirstRowAsColumnNames, every sheet becomes a table named like the sheet whose rows are all
// the sheet's rows, the first included; columns are Column1, Column2, ...
using System;
using System.Data;
using System.IO;

namespace Excel
{
    public interface IExcelDataReader : IDisposable
    {
        DataSet AsDataSet();
        void Close();
    }

    public static class ExcelReaderFactory
    {
        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
        {
            return new WorkbookReader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
        }

        public static IExcelDataReader CreateBinaryReader(Stream fileStream)
        {
            return new WorkbookReader(ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(fileStream));
        }

        private sealed class WorkbookReader : IExcelDataReader
        {
            private readonly ExcelDataReader.IExcelDataReader reader;

            public WorkbookReader(ExcelDataReader.IExcelDataReader reader)
            {
                this.reader = reader;
            }

            public DataSet AsDataSet()
            {
                var dataSet = new DataSet();
                reader.Reset();
                do
                {
                    var table = new DataTable(reader.Name);
                    while (reader.Read())
                    {
                        while (table.Columns.Count < reader.FieldCount)
                            table.Columns.Add("Column" + (table.Columns.Count + 1), typeof(object));
                        var row = table.NewRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                            row[i] = reader.GetValue(i) ?? DBNull.Value;
                        table.Rows.Add(row);
                    }
                    dataSet.Tables.Add(table);
                } while (reader.NextResult());
                return dataSet;
            }

            public void Close()
            {
                reader.Close();
            }

            public void Dispose()
            {
                reader.Dispose();
            }
        }
    }
}
