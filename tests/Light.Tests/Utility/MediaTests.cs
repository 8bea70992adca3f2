/*
 * Exercises ImageProcessor's conversion, file, watermark and QR code routines and HtmlTableMaker's
 * HTML output, using small in-memory bitmaps and tables. Files go under the temp folder with
 * random names and are deleted by the test that made them. Results are checked through single
 * pixels, sizes and decoded text rather than by comparing whole images.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Light.Utility;
using Light.Utility.HtmlTable;
using Xunit;

namespace Light.Tests.Utility
{
    public class MediaTests
    {
        [Fact]
        public void ImageProcessorConvertsAndRoundTrips()
        {
            Bitmap source = new Bitmap(4, 3);
            source.SetPixel(1, 1, Color.FromArgb(200, 100, 50));
            // Only the set pixel is checked. ToArgb also compares the alpha channel, so the grey
            // must come out opaque.
            Assert.Equal(Color.FromArgb(165, 165, 165).ToArgb(), ImageProcessor.DisColor(source).GetPixel(1, 1).ToArgb());
            Image resized = ImageProcessor.Resize(source, 8, 6);
            Assert.Equal(new Size(8, 6), resized.Size);
            byte[] bytes = ImageProcessor.GetBytesFromImage(source);
            Assert.Equal(source.Size, ImageProcessor.GetImageFromBytes(bytes).Size);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            // The target is pre-filled with more bytes than will be written. The equality check
            // below therefore shows that SaveImageFile replaces the file instead of overwriting
            // only its start.
            File.WriteAllBytes(path, new byte[bytes.Length + 100]);
            Assert.True(ImageProcessor.SaveImageFile(path, bytes));
            Assert.Equal(bytes, ImageProcessor.GetBytesFromFile(path));
            Assert.Equal(source.Size, ImageProcessor.GetImageFrom(path).Size);
            // A missing file gives null rather than an exception.
            Assert.Null(ImageProcessor.GetBytesFromFile(path + ".none"));
            Bitmap white = new Bitmap(60, 30);
            using (Graphics g = Graphics.FromImage(white)) g.Clear(Color.White);
            ImageProcessor.AddWaterMark(white, "WM", new Font(FontFamily.GenericSansSerif, 14f), Brushes.Black, new Point(2, 2));
            // The watermark counts as drawn if any pixel of the white image now has a red channel
            // under 128.
            bool drawn = false;
            for (int x = 0; x < white.Width; x++)
                for (int y = 0; y < white.Height; y++)
                    drawn |= white.GetPixel(x, y).R < 128;
            Assert.True(drawn);
            File.Delete(path);
        }

        [Fact]
        public void QRCodeRoundTripsWithAndWithoutLogo()
        {
            string text = "二维码 QR http://localhost/?id=42";
            Image plain = ImageProcessor.QRCodeEncode(text, 4, null, null);
            // Each module is scaled to 4 pixels, so the width must be a multiple of the scale.
            Assert.Equal(0, plain.Width % 4);
            Assert.Equal(text, ImageProcessor.QRCodeDecode(plain));
            Image coloured = ImageProcessor.QRCodeEncode(text, 3, null, null, Color.White, Color.DarkBlue);
            // The corner pixel must take the background colour that was passed in.
            Assert.Equal(Color.White.ToArgb(), ((Bitmap)coloured).GetPixel(0, 0).ToArgb());
            Assert.Equal(text, ImageProcessor.QRCodeDecode(coloured));

            string logo = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            Bitmap logoImage = new Bitmap(30, 30);
            using (Graphics g = Graphics.FromImage(logoImage)) g.Clear(Color.Red);
            logoImage.Save(logo, ImageFormat.Png);
            // The logo is drawn over the middle of the code, so the centre pixel must be red, and
            // decoding must still succeed despite the covered modules.
            Image withLogo = ImageProcessor.QRCodeEncode(text + text, 8, logo, null, Color.White, Color.Black);
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)withLogo).GetPixel(withLogo.Width / 2, withLogo.Width / 2).ToArgb());
            Assert.Equal(text + text, ImageProcessor.QRCodeDecode(withLogo));
            Bitmap combined = (Bitmap)ImageProcessor.Combine(new Bitmap(300, 150), logo);
            Assert.Equal(Color.Red.ToArgb(), combined.GetPixel(150, 50).ToArgb());
            // Null input decodes to an empty string.
            Assert.Equal(string.Empty, ImageProcessor.QRCodeDecode(null));
        }

        [Fact]
        public void HtmlTableMakerWritesHeaderAndAlternatingRows()
        {
            DataTable table = new DataTable();
            table.Columns.Add("名称");
            table.Columns.Add("值");
            table.Rows.Add("a<b", "1");
            table.Rows.Add("c", "2");
            table.Rows.Add("d", "3");
            // The title and cells are HTML-encoded, so & and < appear as entities and decode back
            // to the raw text.
            string html = new HtmlTableMaker().GetHtml(table, "标题&");
            Assert.Contains("&amp;", html);
            Assert.Contains("a&lt;b", html);
            Assert.Contains("标题&", System.Net.WebUtility.HtmlDecode(html));
            // Four tr tags: one header row and three data rows.
            Assert.Equal(4, html.Split(new[] { "<tr>" }, StringSplitOptions.None).Length - 1);
            // Header text is followed by a non-breaking space.
            Assert.Contains(">名称\u00A0", System.Net.WebUtility.HtmlDecode(html));
            string[] rows = html.Split(new[] { "<tr>" }, StringSplitOptions.None);
            // Each bgcolor value is read as seven characters, a # followed by six hex digits. Data
            // rows alternate, so rows 1 and 3 share a colour and row 2 differs.
            string colour1 = rows[2].Substring(rows[2].IndexOf("bgcolor=") + 8, 7);
            string colour2 = rows[3].Substring(rows[3].IndexOf("bgcolor=") + 8, 7);
            string colour3 = rows[4].Substring(rows[4].IndexOf("bgcolor=") + 8, 7);
            Assert.NotEqual(colour1, colour2);
            Assert.Equal(colour1, colour3);
            Assert.DoesNotContain("#000000", new[] { colour1, colour2 });
            Assert.Equal(string.Empty, new HtmlTableMaker().GetHtml((DataTable)null, "x"));

            // A Table built by hand, including a row inserted at position 0, must still give every
            // row a colour other than black.
            Table made = new Table { ColumnCount = 1 };
            made.ColumnHeader.Cells.Add(new Cell("h"));
            made.Rows.Add(new Row());
            made.Rows.Insert(0, new Row());
            made.Rows[0].Cells.Add(new Cell("a"));
            made.Rows[1].Cells.Add(new Cell("b"));
            Assert.DoesNotContain("bgcolor=#000000", new HtmlTableMaker().GetHtml(made));
        }
    }
}
