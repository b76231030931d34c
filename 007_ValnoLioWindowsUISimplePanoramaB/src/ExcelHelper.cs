/*
 * 导出网格到 Excel：ToDataTable 按给出的属性名取出各项的值，ExportExcelWithAspose 把表写成
 * .xls(97-2003)或 .xlsx(2007)文件，第一行为列名。写文件用 NPOI(Aspose.Cells 需付费许可)。
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    public class ExcelHelper
    {
        /// <summary>
        /// 列表转 DataTable，每个属性名一列
        /// </summary>
        public static DataTable ToDataTable<T>(IList<T> list, string[] names)
        {
            DataTable dataTable = new DataTable();
            foreach (string name in names)
            {
                // Each name must be a public property of T: an unknown name makes GetProperty
                // return null and this line throw, and a repeated name makes Columns.Add throw.
                dataTable.Columns.Add(name, typeof(T).GetProperty(name).PropertyType);
            }
            foreach (T item in list)
            {
                DataRow row = dataTable.NewRow();
                foreach (string name in names)
                {
                    // Values are read by reflection for every cell, so the cost grows with rows
                    // times columns.
                    row[name] = typeof(T).GetProperty(name).GetValue(item, null);
                }
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }

        /// <summary>
        /// DataTable 导出为 Excel 文件(按扩展名 .xls 或 .xlsx)
        /// </summary>
        public static void ExportExcelWithAspose(DataTable dataTable, string path)
        {
            // Only an .xlsx extension, in any case, selects the 2007 format; every other extension
            // gets the 97-2003 format.
            IWorkbook workbook = Path.GetExtension(path).ToLower() == ".xlsx" ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            // Row 0 holds the column names, so data row i is written to sheet row i + 1.
            IRow header = sheet.CreateRow(0);
            for (int j = 0; j < dataTable.Columns.Count; j++)
            {
                header.CreateCell(j).SetCellValue(dataTable.Columns[j].ColumnName);
            }
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                IRow row = sheet.CreateRow(i + 1);
                for (int j = 0; j < dataTable.Columns.Count; j++)
                {
                    // Only decimal values become numeric cells; everything else, ints and dates
                    // included, is written as text, and DBNull becomes an empty string.
                    object value = dataTable.Rows[i][j];
                    if (value is decimal)
                    {
                        row.CreateCell(j).SetCellValue(System.Convert.ToDouble(value));
                    }
                    else
                    {
                        row.CreateCell(j).SetCellValue(value.ToString());
                    }
                }
            }
            // FileMode.Create replaces an existing file at the path.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(fs);
            }
        }
    }
}
