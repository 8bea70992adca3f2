/*
 * Holds one table cell's text, link URL and formatting, and lets it belong to a Row. When the
 * cell's own alignment, back colour or font settings are left at their defaults, the values are
 * taken from that row. Cells not attached to a row report their own values.
 */
namespace Light.Utility.HtmlTable
{
    using System;
    using System.Drawing;

    public class Cell
    {
        private Alignment _align;
        private Color _backColor;
        private FontSetter _fontSetter;
        private bool _isLink;
        private Row _row;
        private string _text;
        private string _url;

        /// <summary>
        /// Both constructors replace the FontSetter.Default assignment with a fresh FontSetter.
        /// Each cell therefore owns its instance, which the FontSetter getter may copy row settings
        /// into.
        /// </summary>
        public Cell()
        {
            this._align = Alignment.Default;
            this._fontSetter = FontSetter.Default;
            this._backColor = Color.Empty;
            this._row = null;
            this._text = string.Empty;
            this._isLink = false;
            this._url = string.Empty;
            this._fontSetter = new FontSetter();
            this._isLink = false;
        }

        public Cell(string text)
        {
            this._align = Alignment.Default;
            this._fontSetter = FontSetter.Default;
            this._backColor = Color.Empty;
            this._row = null;
            this._text = string.Empty;
            this._isLink = false;
            this._url = string.Empty;
            this._fontSetter = new FontSetter();
            this._isLink = false;
            this._text = text;
        }

        /// <summary>
        /// A cell left at Alignment.Default reports its row's alignment. Once an explicit value is
        /// set, the row is ignored.
        /// </summary>
        public Alignment Align
        {
            get
            {
                if ((this.Row != null) && (this._align == Alignment.Default))
                {
                    return this.Row.Align;
                }
                return this._align;
            }
            set
            {
                this._align = value;
            }
        }

        /// <summary>
        /// Color.Empty means unset, so such a cell shows its row's colour. A set colour, even
        /// Color.White, overrides the row.
        /// </summary>
        public Color BackColor
        {
            get
            {
                if ((this.Row != null) && (this._backColor == Color.Empty))
                {
                    return this.Row.BackColor;
                }
                return this._backColor;
            }
            set
            {
                this._backColor = value;
            }
        }

        /// <summary>
        /// This getter can change state. When the cell's settings equal FontSetter.Default and a
        /// row is attached, the row's settings are copied into the cell's own instance, and that
        /// instance is returned. The copy stays in the cell, so it is not a live link to the row.
        /// </summary>
        public FontSetter FontSetter
        {
            get
            {
                if ((this.Row != null) && this._fontSetter.Equals(FontSetter.Default))
                {
                    this._fontSetter.CopyFrom(this.Row.FontSetter);
                }
                return this._fontSetter;
            }
            set
            {
                this._fontSetter = value;
            }
        }

        public bool IsLink
        {
            get
            {
                return this._isLink;
            }
            set
            {
                this._isLink = value;
            }
        }

        public Row Row
        {
            get
            {
                return this._row;
            }
            set
            {
                this._row = value;
            }
        }

        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }

        public string Url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }
    }
}
