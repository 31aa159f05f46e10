using MELRAREN;
using MELRAREN.conponent;
using mapPoiExport.component;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MapPoiExport.Tests
{
    /// <summary>
    /// The main window with its collect panel, driven as a user drives it.
    /// </summary>
    public class Panel
    {
        public readonly MainForm Form;
        public readonly CityCollect Collect;

        public Panel()
        {
            Form = Ui.Do(() => { var f = new MainForm(); f.Show(); return f; });
            Collect = (CityCollect)Form.Controls[0];
            Click("clearBtn");
            lock (Ui.Said) Ui.Said.Clear();
        }

        public T Get<T>(string name) => Ui.Field<T>(Collect, name);

        public void Click(string button) => Ui.Do(() => Get<Button>(button).PerformClick());

        public void Set(string input, string text) => Ui.Do(() => Get<Control>(input).Text = text);

        public void Check(string box, bool on) => Ui.Do(() => Get<CheckBox>(box).Checked = on);

        public void Choose(string combo, string item) => Ui.Do(() => Get<ComboBox>(combo).SelectedItem = item);

        /// <summary>
        /// Calls one of the panel's own event handlers, for controls that have no PerformClick.
        /// </summary>
        public void Raise(string handler, object args) => Ui.Do(() =>
            typeof(CityCollect).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Collect, new[] { null, args }));

        /// <summary>
        /// Chooses the map, the province and the cities (typed), and types the keywords.
        /// </summary>
        public void Fill(string map, string province, string cities, string keywords)
        {
            Choose("mapTypeInput", map);
            Choose("provinceInput", province);
            Set("citySelect", cities);
            Set("keyWordInput", keywords);
        }

        /// <summary>
        /// Fills the inputs, starts the collection and returns its closing message.
        /// </summary>
        public string Run(string map, string province, string cities, string keywords)
        {
            Fill(map, province, cities, keywords);
            lock (Ui.Said) Ui.Said.Clear();
            Click("startBtn");
            return Ui.WaitFor("采集结束共");
        }

        public string[][] Rows() => Ui.Do(() => Get<DataGridView>("dataGrid").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
            .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray()).ToArray());

        /// <summary>
        /// Hides the window and keeps it: the collection worker may still be ending, and it
        /// resets the buttons through the panel once its last box is answered.
        /// </summary>
        public void Close() => Ui.Do(() => Form.Hide());
    }
}
