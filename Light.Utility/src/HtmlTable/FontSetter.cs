/*
 * Mutable font description for HTML table cells; its defaults are Tahoma, size 9, black, not bold
 * and not italic. Equals compares all five values, so a setter can be tested against Default to
 * decide whether it overrides anything.
 */
namespace Light.Utility.HtmlTable
{
    using System.Drawing;

    /// <summary>
    /// 字体设置；与 Default 相等的设置表示沿用上一级（行、表）的字体
    /// </summary>
    public class FontSetter
    {
        private bool _bold = false;
        private Color _fontColor = Color.Black;
        private string _fontFace = "Tahoma";
        private int _fontSize = 9;
        private bool _italic = false;

        /// <summary>
        /// 每次返回一个新的默认设置，调用者修改它不会影响别处
        /// </summary>
        public static FontSetter Default
        {
            get { return new FontSetter(); }
        }

        public bool Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }

        public Color FontColor
        {
            get { return _fontColor; }
            set { _fontColor = value; }
        }

        public string FontFace
        {
            get { return _fontFace; }
            set { _fontFace = value; }
        }

        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public bool Italic
        {
            get { return _italic; }
            set { _italic = value; }
        }

        /// <summary>
        /// Copies all five values field by field; source must not be null.
        /// </summary>
        public void CopyFrom(FontSetter source)
        {
            _bold = source.Bold;
            _fontColor = source.FontColor;
            _fontFace = source.FontFace;
            _fontSize = source.FontSize;
            _italic = source.Italic;
        }

        public override bool Equals(object obj)
        {
            FontSetter other = obj as FontSetter;
            return other != null && _bold == other._bold && _fontColor == other._fontColor
                && _fontFace == other._fontFace && _fontSize == other._fontSize && _italic == other._italic;
        }

        /// <summary>
        /// Uses only face, size and color, and setters that are Equal always match in those, so
        /// equal objects still share a hash. Changing a setter while it is a key in a hashed
        /// collection would lose track of it.
        /// </summary>
        public override int GetHashCode()
        {
            return _fontFace.GetHashCode() ^ _fontSize ^ _fontColor.GetHashCode();
        }
    }
}
