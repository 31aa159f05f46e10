/*
 * Rich text box that paints PlaceHolderStr in light gray at the top-left corner while Text is
 * empty, drawing after the base window procedure so the hint lies over the control's own painting.
 */
using System.Drawing;
using System.Windows.Forms;

namespace mapPoiExport.component
{
    public class RichTextBoxEx : RichTextBox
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
            // A new Graphics is created and disposed for each handled message.
            using (var g = Graphics.FromHwnd(Handle))
            {
                if (!string.IsNullOrEmpty(PlaceHolderStr) && string.IsNullOrEmpty(Text))
                {
                    g.DrawString(PlaceHolderStr, Font, Brushes.LightGray, 0, 0);
                }
            }
        }


    }
}
