/*
 * Model of an HTML table: a column header row, a collection of data rows, and table-level style
 * that rows and cells fall back to. That style covers alignment, colors, spacing, border and font.
 * The constructor wires the header row and the rows collection back to this table. Both references
 * stay fixed for the table's lifetime, since their properties have no setter.
 */
namespace Light.Utility.HtmlTable
{
    using System.Drawing;

    /// <summary>
    /// HTML 表格：表头行、数据行及各行沿用的默认样式
    /// </summary>
    public class Table
    {
        private Alignment _align = Alignment.Left;
        /// <summary>
        /// Background for alternate rows, kept apart from BackColor.
        /// </summary>
        private Color _alternateRowBackColor = Color.FromArgb(0xF2, 0xF2, 0xF2);
        private Color _backColor = Color.White;
        private int _border = 0;
        private int _cellPadding = 0;
        private int _cellSpacing = 0;
        /// <summary>
        /// Not derived from the rows; it stays 0 until a caller sets it.
        /// </summary>
        private int _columnCount = 0;
        private Row _columnHeader = null;
        private FontSetter _fontSetter = new FontSetter();
        private RowCollection _rows = null;
        private string _title = string.Empty;

        public Table()
        {
            _rows = new RowCollection();
            _rows.Table = this;
            _columnHeader = new Row();
            _columnHeader.Table = this;
        }

        public Alignment Align
        {
            get { return _align; }
            set { _align = value; }
        }

        public Color AlternateRowBackColor
        {
            get { return _alternateRowBackColor; }
            set { _alternateRowBackColor = value; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public int Border
        {
            get { return _border; }
            set { _border = value; }
        }

        public int CellPadding
        {
            get { return _cellPadding; }
            set { _cellPadding = value; }
        }

        public int CellSpacing
        {
            get { return _cellSpacing; }
            set { _cellSpacing = value; }
        }

        public int ColumnCount
        {
            get { return _columnCount; }
            set { _columnCount = value; }
        }

        public Row ColumnHeader
        {
            get { return _columnHeader; }
        }

        public FontSetter FontSetter
        {
            get { return _fontSetter; }
            set { _fontSetter = value; }
        }

        public RowCollection Rows
        {
            get { return _rows; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 为各数据行编号，从 1 开始（Row 将 0 视为未编号）
        /// </summary>
        public void SetRowIndex()
        {
            // Numbers rows by their current position, so three rows get 1, 2 and 3. Rows added or
            // reordered afterwards keep their old numbers until this runs again.
            for (int i = 0; i < _rows.Count; i++)
            {
                _rows[i].RowIndex = i + 1;
            }
        }
    }
}
