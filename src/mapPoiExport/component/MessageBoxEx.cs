/*
 * Builds its own modal message box instead of using MessageBox. Results maps the button set to the
 * DialogResult that each button returns, and Title supplies a default caption for any button the
 * caller's titles don't cover. The form's width comes from the number of buttons. ShowDialog
 * returns the DialogResult of the button pressed, and the form is disposed as the call returns.
 */
using System.Drawing;
using System.Windows.Forms;

namespace mapPoiExport.component
{
    /// <summary>
    /// A message box whose buttons carry titles of the caller's choosing.
    /// </summary>
    public class MessageBoxEx
    {
        /// <summary>
        /// titles[i] captions the i-th button of buttons where given; closing the box is Cancel.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, string[] titles)
        {
            DialogResult[] results = Results(buttons);
            using (Form form = new Form())
            {
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                // Each button takes a 120-pixel slot, plus 20 pixels of margin overall. Three
                // buttons give a 380-wide window and one button gives 140.
                form.ClientSize = new Size(120 * results.Length + 20, 110);
                Label label = new Label();
                label.Text = text;
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.SetBounds(10, 10, form.ClientSize.Width - 20, 50);
                form.Controls.Add(label);
                for (int i = 0; i < results.Length; i++)
                {
                    Button button = new Button();
                    button.DialogResult = results[i];
                    // Titles are applied per button, so a null or short array falls back one
                    // button at a time. For example, titles { "Go" } with YesNo gives "Go" and 否.
                    button.Text = titles != null && i < titles.Length ? titles[i] : Title(results[i]);
                    button.SetBounds(10 + 120 * i, 70, 110, 30);
                    form.Controls.Add(button);
                }
                return form.ShowDialog();
            }
        }

        private static DialogResult[] Results(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                // Any other set, including AbortRetryIgnore and RetryCancel, collapses to a single
                // OK button.
                default:
                    return new[] { DialogResult.OK };
            }
        }

        private static string Title(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.OK:
                    return "确定";
                case DialogResult.Yes:
                    return "是";
                case DialogResult.No:
                    return "否";
                // Cancel, and any result not listed above, gets 取消.
                default:
                    return "取消";
            }
        }
    }
}
