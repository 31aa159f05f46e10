/*
 * Text box that draws PlaceHolderStr in red, slightly offset downward, while Text is empty, after
 * the base window procedure has handled either of two message codes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace mapPoiExport.component
{
    public class TextBoxEx : TextBox
    {
        public string PlaceHolderStr
        {
            get;
            set;
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            //重绘提示文字
            if (m.Msg == 0x000F || m.Msg == 0x0133)
            {
                WmPaint(ref m);
            }
        }

        private void WmPaint(ref Message m)
        {
            using (var g = Graphics.FromHwnd(Handle))
            {
                // Nothing is drawn when the hint is null or empty or when the box holds text.
                if (!string.IsNullOrEmpty(PlaceHolderStr) && string.IsNullOrEmpty(Text))
                {
                    g.DrawString(PlaceHolderStr, Font, Brushes.Red, 0, 0.8f);
                }
            }
        }
    }
}
