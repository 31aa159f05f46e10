/*
 * Asks the user for a file location and writes one vCard 2.1 entry for each DataGridView row that
 * has both a name and a phone. The file is encoded with code page 936, which matches the gb2312
 * charset declared in each card. Columns are recognised by their header text, and a message box
 * reports either success or the caught exception.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace mapPoiExport.util
{
    public class VCFUtil
    {
        /// <summary>
        /// 将表格中的联系人保存到vcf文件中
        /// </summary>
        /// <param name="fileName">生成的文件名</param>
        /// <param name="dataGrid">需要保存的表格</param>
        public static void Export(string fileName, DataGridView dataGrid)
        {
            //SaveFileDialog 适用于保存文件
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.DefaultExt = "vcf";

            //保存对话框的标题
            saveDialog.Title = "导出通讯录VCF";
            // The suggested name is the given prefix, then "_通讯录_", then the current Unix time in
            // seconds.
            saveDialog.FileName = fileName + "_通讯录_" + new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds().ToString();
            DialogResult dialogResult = saveDialog.ShowDialog();

            // Cancel leaves the default name in place, so the dialog's result tells a chosen file
            // from a cancelled one.
            if (dialogResult != DialogResult.OK)
            {
                return; //被点了取消
            }
            Stream fs = saveDialog.OpenFile();
            StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(936));
            // The template starts with a line break so consecutive cards are separated, and the
            // final Trim removes the one before the first card. Placeholders {2}, {4}, {5} and {6}
            // are always filled with empty strings.
            string temp = @"
BEGIN:VCARD
VERSION:2.1
N;CHARSET=gb2312:;{0};;;
FN;CHARSET=gb2312:{0}
TEL;CELL:{1}
EMAIL;WORK:{2}
ADR;WORK;CHARSET=gb2312:;;{3};;;{6};
ORG;CHARSET=gb2312:{4}
TITLE;CHARSET=gb2312:{5}
END:VCARD";
            try
            {
                StringBuilder vcardValue = new StringBuilder();
                //生成文件内容
                String address = "";
                String name = "";
                string tel = "";
                String keyStr = "";
                String value = "";
                // Each row starts again with an empty name, phone and address, so a row without
                // them does not inherit the previous row's values.
                for (int i = 0; i < dataGrid.Rows.Count; i++)
                {
                    //清空名称
                    address = "";
                    name = "";
                    tel = "";
                    for (int j = 0; j < dataGrid.Columns.Count; j++)
                    {

                        if (null != dataGrid.Rows[i].Cells[j].Value)
                        {
                            value = dataGrid.Rows[i].Cells[j].Value.ToString();
                            keyStr = dataGrid.Columns[j].HeaderText;
                            // "名称" supplies the name and "联系方式" the phone. "城市", "区县" and "地址" are
                            // joined without separators, in column order, to form the address.
                            if ("名称".Equals(keyStr))
                            {
                                name = value;
                            }
                            else if ("联系方式".Equals(keyStr))
                            {
                                if (value.IndexOf(',') >= 0)
                                {
                                    // Only the first of several comma-separated numbers goes into
                                    // the card: "111,222" gives 111.
                                    tel = value.Split(',')[0];
                                }
                                else
                                {
                                    tel = value;
                                }
                            }
                            else if ("城市".Equals(keyStr) || "区县".Equals(keyStr) || "地址".Equals(keyStr))
                            {
                                address = address + value;
                            }

                        }

                    }
                    // A row missing either a name or a phone produces no card.
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(tel))
                    {
                        vcardValue.AppendFormat(temp, name, tel, "", address, "", "", "");
                    }
                }
                sw.Write(vcardValue.ToString().Trim());
                sw.Close();
                fs.Close();

                MessageBox.Show("文件： " + saveDialog.FileName + ".vcf 保存成功", "信息提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                //关闭流
                sw.Close();
                fs.Close();
            }

        }

    }
}
