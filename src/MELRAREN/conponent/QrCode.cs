/*
 * Shows a placeholder in a fixed-size window until Complate gets a URL, then draws that URL as a
 * QR code with the URL as text beneath it; an empty URL closes the window instead.
 */
using QRCoder;
using System.Drawing;
using System.Windows.Forms;

namespace MELRAREN.conponent
{
    /// <summary>
    /// Shows the QR code of a published mini program.
    /// </summary>
    public class QrCode : Form
    {
        private PictureBox picture = new PictureBox();
        private Label urlLabel = new Label();

        public QrCode()
        {
            Text = "小程序二维码";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 360);
            picture.SetBounds(10, 10, 300, 300);
            // Zoom fits the generated bitmap, which grows with the URL's length, into the 300 by
            // 300 box without distorting it.
            picture.SizeMode = PictureBoxSizeMode.Zoom;
            urlLabel.SetBounds(10, 320, 300, 30);
            urlLabel.TextAlign = ContentAlignment.MiddleCenter;
            urlLabel.Text = "正在生成...";
            Controls.Add(picture);
            Controls.Add(urlLabel);
        }

        /// <summary>
        /// An empty appUrl closes the window: SaveAppData has already told the user why.
        /// </summary>
        public void Complate(string appUrl)
        {
            if (string.IsNullOrEmpty(appUrl))
            {
                Close();
                return;
            }
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(appUrl, QRCodeGenerator.ECCLevel.Q))
            {
                // Each module is drawn 10 pixels wide, and error correction level Q keeps the code
                // readable with about a quarter damaged.
                picture.Image = new QRCode(data).GetGraphic(10);
            }
            urlLabel.Text = appUrl;
        }
    }
}
