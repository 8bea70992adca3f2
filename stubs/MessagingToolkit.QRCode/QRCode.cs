// Stand-in for MessagingToolkit.QRCode, which no package registry serves. It keeps only the
// members Light.Utility.ImageProcessor calls and hands the QR work on to ZXing.Net.
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace MessagingToolkit.QRCode
{
    internal static class Charset
    {
        /// <summary>Text goes into the symbol as UTF-8, so Chinese comes back unchanged.</summary>
        internal const string Name = "UTF-8";
    }
}

namespace MessagingToolkit.QRCode.Codec.Data
{
    /// <summary>The bitmap a QRCodeDecoder reads.</summary>
    public class QRCodeBitmapImage
    {
        public QRCodeBitmapImage(Bitmap image)
        {
            this.Image = image;
        }

        internal Bitmap Image { get; private set; }
    }
}

namespace MessagingToolkit.QRCode.Codec
{
    using MessagingToolkit.QRCode.Codec.Data;

    public class QRCodeEncoder
    {
        public QRCodeEncoder()
        {
            QRCodeBackgroundColor = Color.White;
            QRCodeForegroundColor = Color.Black;
            QRCodeScale = 4;
        }

        public Color QRCodeBackgroundColor { get; set; }

        public Color QRCodeForegroundColor { get; set; }

        /// <summary>Pixel size of one module.</summary>
        public int QRCodeScale { get; set; }

        public Bitmap Encode(string content)
        {
            Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
            hints[EncodeHintType.CHARACTER_SET] = MessagingToolkit.QRCode.Charset.Name;
            // Level M keeps a logo drawn over the centre readable.
            hints[EncodeHintType.ERROR_CORRECTION] = ZXing.QrCode.Internal.ErrorCorrectionLevel.M;
            // Width and height 0 give one pixel per module with the standard quiet zone.
            BitMatrix matrix = new QRCodeWriter().encode(content, BarcodeFormat.QR_CODE, 0, 0, hints);
            int scale = QRCodeScale > 0 ? QRCodeScale : 1;
            Bitmap bitmap = new Bitmap(matrix.Width * scale, matrix.Height * scale);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (SolidBrush fore = new SolidBrush(QRCodeForegroundColor))
            {
                g.Clear(QRCodeBackgroundColor);
                for (int y = 0; y < matrix.Height; y++)
                {
                    for (int x = 0; x < matrix.Width; x++)
                    {
                        if (matrix[x, y])
                        {
                            g.FillRectangle(fore, x * scale, y * scale, scale, scale);
                        }
                    }
                }
            }
            return bitmap;
        }
    }

    public class QRCodeDecoder
    {
        /// <summary>Returns the text of the QR code, or null when none is found.</summary>
        public string Decode(QRCodeBitmapImage image)
        {
            BarcodeReader reader = new BarcodeReader();
            reader.Options.CharacterSet = MessagingToolkit.QRCode.Charset.Name;
            Result result = reader.Decode(image.Image);
            return result == null ? null : result.Text;
        }
    }
}
