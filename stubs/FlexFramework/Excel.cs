// Stand-in for FlexFramework's Excel reader, written over ExcelDataReader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace FlexFramework.Excel
{
    /// <summary>
    /// An .xlsx workbook read whole into memory: its sheets in workbook order.
    /// </summary>
    public class WorkBook
    {
        private readonly List<WorkSheet> sheets = new List<WorkSheet>();

        static WorkBook()
        {
            // ExcelDataReader asks for code page 1252, which .NET only has once this is registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public WorkBook(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes, false))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateOpenXmlReader(stream))
            {
                do
                {
                    List<Row> rows = new List<Row>();
                    while (reader.Read())
                    {
                        Cell[] cells = new Cell[reader.FieldCount];
                        for (int k = 0; k < cells.Length; k++)
                        {
                            cells[k] = new Cell(reader.GetValue(k));
                        }
                        rows.Add(new Row(cells));
                    }
                    sheets.Add(new WorkSheet(reader.Name, rows));
                }
                while (reader.NextResult());
            }
        }

        public int Count => sheets.Count;

        public WorkSheet this[int index] => sheets[index];
    }

    public class WorkSheet
    {
        private readonly List<Row> rows;

        internal WorkSheet(string name, List<Row> rows)
        {
            Name = name;
            this.rows = rows;
        }

        public string Name { get; }

        public int Count => rows.Count;

        public Row this[int index] => rows[index];
    }

    public class Row
    {
        private readonly Cell[] cells;

        internal Row(Cell[] cells)
        {
            this.cells = cells;
        }

        /// <summary>
        /// A column past the sheet's last one reads as an empty cell.
        /// </summary>
        public Cell this[int index] => index < cells.Length ? cells[index] : new Cell(null);
    }

    public class Cell
    {
        private readonly string text;

        internal Cell(object value)
        {
            // Numbers and dates are written invariantly; an empty cell reads as "".
            text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        public static explicit operator string(Cell cell)
        {
            return cell.text;
        }
    }
}
