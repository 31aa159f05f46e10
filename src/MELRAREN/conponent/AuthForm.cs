/*
 * A licensing dialog. It shows this machine's code in a read-only box and takes a licence code
 * typed by the user. On the button, it checks the pair through AuthInfo.confirmAuth. When the
 * check passes, the user is told to restart and the dialog closes. An empty or refused code leaves
 * the dialog open and shows a warning.
 */
using mapPoiExport.bean;
using System;
using System.Drawing;
using System.Windows.Forms;
using Updater.util;

namespace MELRAREN.conponent
{
    /// <summary>
    /// Shows this machine's code and sends a licence code to the licence server.
    /// </summary>
    public class AuthForm : Form
    {
        private TextBox machineCodeInput = new TextBox();
        private TextBox authCodeInput = new TextBox();
        private Button confirmBtn = new Button();

        public AuthForm()
        {
            Text = "软件授权";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(420, 150);
            // Each label's top sits 3 pixels below its text box's top (15 against 12, 55 against
            // 52), and the labels take the 80 pixels left of the boxes at x 90.
            AddLabel("机器码：", 15);
            AddLabel("授权码：", 55);
            machineCodeInput.SetBounds(90, 12, 310, 25);
            machineCodeInput.ReadOnly = true;
            machineCodeInput.Text = CoreLib.getMachineCode();
            authCodeInput.SetBounds(90, 52, 310, 25);
            confirmBtn.SetBounds(160, 100, 100, 30);
            confirmBtn.Text = "确认授权";
            confirmBtn.Click += confirmBtn_Click;
            Controls.Add(machineCodeInput);
            Controls.Add(authCodeInput);
            Controls.Add(confirmBtn);
        }

        private void AddLabel(string text, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(10, top, 80, 25);
            Controls.Add(label);
        }

        private void confirmBtn_Click(object sender, EventArgs e)
        {
            // The code is trimmed first, so a code made only of spaces counts as empty and is
            // stopped before any check is made.
            string authCode = authCodeInput.Text.Trim();
            if (string.IsNullOrEmpty(authCode))
            {
                MessageBox.Show("授权码不能为空!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The machine code is read again from CoreLib here, not taken from the read-only box.
            if (AuthInfo.confirmAuth(authCode, CoreLib.getMachineCode()))
            {
                MessageBox.Show("授权成功,请重启软件!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            else
            {
                MessageBox.Show("授权码无效!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
