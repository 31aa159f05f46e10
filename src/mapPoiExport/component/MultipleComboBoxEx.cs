using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace mapPoiExport.component
{
    /// <summary>
    /// A combo box whose drop-down is a check list: the checked names are joined with "," into
    /// Text. Names may be typed as well.
    /// </summary>
    public class MultipleComboBoxEx : ComboBox
    {
        private CheckedListBox checkList;
        private List<object> values = new List<object>();

        /// <summary>
        /// Member of an item to show; null shows the item itself.
        /// </summary>
        public string DisplayFiled { get; set; }

        /// <summary>
        /// Member of an item to use; null uses the item itself.
        /// </summary>
        public string ValueFiled { get; set; }

        public new object DataSource { get; set; }

        public MultipleComboBoxEx()
        {
            DropDown += (s, e) => ShowCheckList();
        }

        /// <summary>
        /// Builds the check list of the DataSource items on parent.
        /// </summary>
        public void DataBind(Control parent)
        {
            checkList = new CheckedListBox();
            checkList.CheckOnClick = true;
            checkList.Visible = false;
            checkList.Leave += (s, e) => checkList.Visible = false;
            checkList.ItemCheck += CheckList_ItemCheck;
            if (DataSource is IEnumerable items)
            {
                foreach (object item in items)
                {
                    object shown = DisplayFiled == null ? item : ObjectUtil.GetPropertyValue(item, DisplayFiled);
                    checkList.Items.Add(shown);
                    Items.Add(shown);
                    values.Add(ValueFiled == null ? item : ObjectUtil.GetPropertyValue(item, ValueFiled));
                }
            }
            parent.Controls.Add(checkList);
        }

        public void Clear()
        {
            if (checkList != null)
            {
                checkList.Parent.Controls.Remove(checkList);
                checkList.Dispose();
                checkList = null;
            }
            Items.Clear();
            values.Clear();
            DataSource = null;
            Text = "";
        }

        private void ShowCheckList()
        {
            if (checkList == null || checkList.Items.Count == 0)
            {
                return;
            }
            checkList.Location = checkList.Parent.PointToClient(PointToScreen(new Point(0, Height)));
            checkList.Width = Width;
            checkList.Height = System.Math.Min(checkList.Items.Count * checkList.ItemHeight + 8, 240);
            checkList.Visible = true;
            checkList.BringToFront();
            checkList.Focus();
        }

        private void CheckList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < checkList.Items.Count; i++)
            {
                bool isChecked = i == e.Index ? e.NewValue == CheckState.Checked : checkList.GetItemChecked(i);
                if (isChecked)
                {
                    names.Add(System.Convert.ToString(values[i]));
                }
            }
            Text = string.Join(",", names);
        }
    }
}
