/*
 * Exports a DataGridView to an xlsx workbook through NPOI. The user picks the path first. One
 * sheet then gets the column headers in row 0 and each data row below them. Cell values become
 * text, except values starting with '=', which become formulas. The workbook overwrites any
 * existing file, and a success message follows.
 */
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.IO;
using System.Windows.Forms;

namespace mapPoiExport.util
{
    /// <summary>
    /// Writes the grid, header row first, into an xlsx file chosen by the user.
    /// </summary>
    public class ExcelUtil
    {
        public static void Export(string fileName, DataGridView grid)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.DefaultExt = "xlsx";
            saveDialog.Filter = "Excel文件|*.xlsx";
            saveDialog.Title = "导出Excel";
            saveDialog.FileName = fileName;
            if (saveDialog.ShowDialog() != DialogResult.OK)
            {
                return; //被点了取消
            }

            IWorkbook workbook = new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            for (int j = 0; j < grid.Columns.Count; j++)
            {
                header.CreateCell(j).SetCellValue(grid.Columns[j].HeaderText);
            }
            int rowIndex = 1;
            foreach (DataGridViewRow gridRow in grid.Rows)
            {
                // Skips the blank entry row that a grid shows when rows can be added, so it never
                // becomes an empty line in the file.
                if (gridRow.IsNewRow)
                {
                    continue;
                }
                IRow row = sheet.CreateRow(rowIndex++);
                for (int j = 0; j < grid.Columns.Count; j++)
                {
                    // Null cells become empty strings. Numbers and dates are written as their
                    // ToString text, not as numeric cells.
                    string value = gridRow.Cells[j].Value == null ? "" : gridRow.Cells[j].Value.ToString();
                    // The 详情 column holds a HYPERLINK formula, written as a formula.
                    if (value.StartsWith("="))
                    {
                        // The leading '=' is cut because NPOI takes a formula without it. For
                        // example, =HYPERLINK("u","x") is stored as HYPERLINK("u","x").
                        row.CreateCell(j).SetCellFormula(value.Substring(1));
                    }
                    else
                    {
                        row.CreateCell(j).SetCellValue(value);
                    }
                }
            }
            using (FileStream fs = new FileStream(saveDialog.FileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(fs);
            }
            MessageBox.Show("文件： " + saveDialog.FileName + " 保存成功", "信息提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
