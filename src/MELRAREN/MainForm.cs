/*
 * Builds the main window: its title carries the static version number, it opens centred at a fixed
 * 930×944 client area, and one CityCollect panel docked to fill it takes the whole window.
 */
using MELRAREN.conponent;
using System.Drawing;
using System.Windows.Forms;

namespace MELRAREN
{
    /// <summary>
    /// The main window: the collect panel, filling it.
    /// </summary>
    public class MainForm : Form
    {
        public static string version = "1.0.0";

        public MainForm()
        {
            Text = "地图数据采集 V" + version;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(930, 944);
            CityCollect cityCollect = new CityCollect();
            cityCollect.Dock = DockStyle.Fill;
            Controls.Add(cityCollect);
        }
    }
}
