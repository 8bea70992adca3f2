/*
 * Provides static helpers for GDI+ images. They convert between images, files and byte arrays,
 * recolour to grey, resize, stamp text, and create or read QR codes. QR encoding can continue into
 * Combine, which centres a logo and optional caption on the generated bitmap. Most helpers return
 * null or false instead of throwing. AddWaterMark and Combine draw onto the image they are given
 * and return that same instance.
 */
namespace Light.Utility
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.IO;
    using Light.Utility;
    using MessagingToolkit.QRCode;
    using MessagingToolkit.QRCode.Codec;
    using MessagingToolkit.QRCode.Codec.Data;

    public class ImageProcessor
    {
        /// <summary>
        /// Reads and writes each pixel through GetPixel/SetPixel and weights red 0.7, green 0.2 and
        /// blue 0.1. Each product is truncated separately, so the grey value never exceeds 254. For
        /// example (100, 200, 50) becomes 70 + 40 + 5 = 115. Source alpha is dropped and every
        /// output pixel is opaque.
        /// </summary>
        public static Bitmap DisColor(Bitmap img)
        {
            int height = img.Height;
            int width = img.Width;
            Bitmap bitmap = new Bitmap(width, height);
            Color pixel = new Color();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    pixel = img.GetPixel(i, j);
                    int r = pixel.R;
                    int g = pixel.G;
                    int b = pixel.B;
                    int grey = (int)(0.7 * r) + (int)(0.2 * g) + (int)(0.1 * b);
                    bitmap.SetPixel(i, j, Color.FromArgb(grey, grey, grey));
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Returns null on any failure, including a missing file or denied access, so callers must
        /// check the result.
        /// </summary>
        public static byte[] GetBytesFromFile(string imagePath)
        {
            try
            {
                FileStream stream = File.OpenRead(imagePath);
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
                stream.Close();
                return buffer;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Always encodes as PNG, whatever format the source image came from.
        /// </summary>
        public static byte[] GetBytesFromImage(Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A missing path gives null rather than an exception. Other load failures still throw.
        /// </summary>
        public static Image GetImageFrom(string path)
        {
            if (File.Exists(path))
            {
                return Image.FromFile(path);
            }
            return null;
        }

        /// <summary>
        /// Returns null if the bytes are null or not a decodable image.
        /// </summary>
        public static Image GetImageFromBytes(byte[] imageBytes)
        {
            Image image;
            try
            {
                MemoryStream stream = new MemoryStream(imageBytes, true);
                stream.Write(imageBytes, 0, imageBytes.Length);
                // The stream stays open: the image reads from it for as long as it is used.
                image = Image.FromStream(stream);
                stream.Flush();
                return image;
            }
            catch
            {
                image = null;
            }
            return image;
        }

        /// <summary>
        /// Stretches the whole source to exactly newW by newH with bicubic filtering and does not
        /// keep the aspect ratio. Any failure, such as a non-positive size, gives null.
        /// </summary>
        public static Image Resize(Image bmp, int newW, int newH)
        {
            try
            {
                Bitmap image = new Bitmap(newW, newH);
                Graphics graphics = Graphics.FromImage(image);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                graphics.Dispose();
                return image;
            }
            catch
            {
                return null;
            }
        }

        public static bool SaveImageFile(string fileName, byte[] imageBytes)
        {
            try
            {
                // FileMode.Create replaces an existing file. Any failure, including null bytes, is
                // reported as false.
                using (FileStream stream = new FileStream(fileName, FileMode.Create))
                {
                    stream.Write(imageBytes, 0, imageBytes.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region 图片添加水印
        /// <summary>
        /// Draws straight onto img, so the caller's image is changed. img is returned only for
        /// convenience.
        /// </summary>
        public static Image AddWaterMark(Image img, string words, Font font, Brush brush, Point location)
        {
            Graphics graph = Graphics.FromImage(img);
            graph.DrawString(words, font, brush, location);
            graph.Dispose();
            return img;
        }
        #endregion

        #region QRCode

        #region QRCodeEncode 生成二维码

        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="content">编码内容</param>
        /// <param name="scale">显示比例</param>
        /// <param name="imageLogoPath">中间LOGO路径</param>
        /// <param name="words">文本</param>
        public static Image QRCodeEncode(string content, int scale, string imageLogoPath, string words)
        {
            // Encodes on a transparent background with black modules.
            return QRCodeEncode(content, scale, imageLogoPath, words, Color.Transparent, Color.Black);
        }

        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="content">编码内容</param>
        /// <param name="scale">显示比例</param>
        /// <param name="imageLogoPath">图片LOGO路径</param>
        /// <param name="words">文本</param>
        /// <param name="backgroundColor">背景色</param>
        /// <param name="foregroundColor">前景色</param>
        public static Image QRCodeEncode(string content, int scale, string imageLogoPath, string words, Color backgroundColor, Color foregroundColor)
        {
            // scale sets how many pixels each QR module takes, so it controls the bitmap's size.
            QRCodeEncoder encoder = new QRCodeEncoder();
            encoder.QRCodeBackgroundColor = backgroundColor; // 背景及文本颜色
            encoder.QRCodeForegroundColor = foregroundColor;
            encoder.QRCodeScale = scale;         // 图片大小
            Bitmap bitmap = encoder.Encode(content);
            // The caption in words is drawn only together with a logo. With no logo path, words is
            // ignored.
            if (!string.IsNullOrEmpty(imageLogoPath))
            {
                Combine(bitmap, imageLogoPath, words);
            }
            return bitmap;
        }
        #endregion

        #region 解码二维码
        /// <summary>
        /// 解码二维码
        /// </summary>
        public static string QRCodeDecode(Image imageCode)
        {
            // A null image decodes to an empty string. Other images are first copied into a new
            // Bitmap, which is disposed after decoding.
            if (imageCode == null)
            {
                return string.Empty;
            }

            QRCodeDecoder decoder = new QRCodeDecoder();
            using (Bitmap bitmap = new Bitmap(imageCode))
                return decoder.Decode(new QRCodeBitmapImage(bitmap));
        }
        #endregion

        #region Combine 将二维码和中间图片、文本合并成一张图片
        /// <summary>
        /// 合并成一张图片
        /// </summary>
        /// <param name="imageCode">二维码图片</param>
        /// <param name="imageLogoPath">中间logo图片路径</param>
        public static Image Combine(Image imageCode, string imageLogoPath)
        {
            return Combine(imageCode, imageLogoPath, null);
        }
        /// <summary>
        /// 合并成一张图片
        /// </summary>
        /// <param name="imageCode">二维码图片</param>
        /// <param name="imageLogoPath">中间logo图片路径</param>
        /// <param name="words">加入文字</param>
        public static Image Combine(Image imageCode, string imageLogoPath, string words)
        {
            // The logo must be exactly 65×65. Any other size is resized to that and the loaded
            // original is disposed.
            Image logoImg = Image.FromFile(imageLogoPath);
            if (logoImg.Height != 65 || logoImg.Width != 65)
            {
                Image original = logoImg;
                logoImg = Resize(original, 65, 65);
                original.Dispose();
            }

            Graphics g = Graphics.FromImage(imageCode);
            g.DrawImage(imageCode, 0, 0, imageCode.Width, imageCode.Height);

            // Centres the logo. On a 200×200 code it starts at 100 − 32 = 68 on each axis.
            int m_width = imageCode.Width / 2 - logoImg.Width / 2;
            int m_height = imageCode.Height / 2 - logoImg.Height / 2;
            g.DrawImage(logoImg, m_width, m_height, logoImg.Width, logoImg.Height);

            if (!string.IsNullOrEmpty(words))
            {
                Font font = new Font("微软雅黑", 30f, FontStyle.Regular, GraphicsUnit.Point, 134);
                // Shifts the caption left by a quarter of font size × character count. With 4
                // characters at size 30 that is 30 pixels, so x = 68 − 30 = 38. The caption's top
                // sits just below the logo.
                m_width -= ((int)font.Size * words.Length) / 4;

                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.DrawString(words, font, Brushes.Orange, new Point(m_width, m_height + logoImg.Height));
                font.Dispose();
            }
            g.Dispose();
            logoImg.Dispose();
            return imageCode;
        }
        #endregion

        #endregion
    }
}
