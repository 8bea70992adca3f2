/*
 * Holds one table row's display settings (alignment, back color, font) and falls back to the
 * owning Table's settings while a row value is still unset. The row owns a CellCollection and
 * points each cell back to itself. When OverrideCellAdornments is true, the row's setters first
 * clear each cell's own value and then store the row value. That flag is only read inside the
 * setters, so it must be set before Align, BackColor or FontSetter to have any effect on the
 * cells.
 */
using System;
using System.Drawing;
using System.Drawing.Design;

namespace Light.Utility.HtmlTable
{
    public class Row
    {
        #region Private Member Vars

        /// <summary>
        /// Alignment.Default marks "not set on the row", which makes the Align getter return the
        /// table's value.
        /// </summary>
        private Alignment _align = Alignment.Default;
        /// <summary>
        /// Color.Empty marks "not set on the row", which makes the BackColor getter fall back to
        /// the table colors.
        /// </summary>
        private Color _backColor = Color.Empty;
        private CellCollection _cells = null;
        private FontSetter _fontSetter = null;
        private bool _overrideCellAdornments = false;
        /// <summary>
        /// Zero doubles as "not yet assigned": the RowIndex getter asks the table for indexes while
        /// this stays 0.
        /// </summary>
        private int _rowIndex = 0;
        private Table _table = null;

        #endregion

        #region Constructor

        /// <summary>
        /// A new row gets its own font setter and an empty cell collection whose Row points back
        /// here, so cells added later can reach the row.
        /// </summary>
        public Row()
        {
            _fontSetter = new FontSetter();
            _cells = new CellCollection();
            _cells.Row = this;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Alignment setting for all cells in a row.
        /// </summary>
        public Alignment Align
        {
            get
            {
                if (this.Table != null && _align == Alignment.Default)
                {
                    return this.Table.Align;
                }
                return _align;
            }
            set
            {
                if (OverrideCellAdornments)
                {
                    for (int i = 0; i < this.Cells.Count; i++)
                    {
                        this.Cells[i].Align = Alignment.Default;
                    }
                }
                _align = value;
            }
        }

        /// <summary>
        /// Backcolor setting for all cells in a row.
        /// </summary>
        public Color BackColor
        {
            get
            {
                if (this.Table != null && _backColor == Color.Empty)
                {
                    // Even indexes get the alternate color and odd ones the plain color, so rows
                    // 0, 2 and 4 use AlternateRowBackColor and rows 1 and 3 use BackColor.
                    if (this.RowIndex % 2 == 0)
                    {
                        return this.Table.AlternateRowBackColor;
                    }
                    return this.Table.BackColor;
                }
                return _backColor;
            }
            set
            {
                if (OverrideCellAdornments)
                {
                    for (int i = 0; i < this.Cells.Count; i++)
                    {
                        this.Cells[i].BackColor = Color.Empty;
                    }
                }
                _backColor = value;
            }
        }

        /// <summary>
        /// Cells in a row.
        /// </summary>
        public CellCollection Cells
        {
            get
            {
                return _cells;
            }
            set
            {
                // A null collection is stored as it is. Otherwise every cell is pointed at this
                // row, so cells moved in from elsewhere now resolve through this row.
                _cells = value;
                if (_cells != null)
                {
                    for (int i = 0; i < _cells.Count; i++)
                    {
                        _cells[i].Row = this;
                    }
                }
            }
        }

        /// <summary>
        /// FontSetter setting for all cells in a row.
        /// </summary>
        public FontSetter FontSetter
        {
            get
            {
                // Reading the property changes the row's own FontSetter object: while it still
                // equals the default, the table's settings are copied into it on every read.
                if (this.Table != null && _fontSetter.Equals(FontSetter.Default))
                {
                    _fontSetter.CopyFrom(this.Table.FontSetter);
                }
                return _fontSetter;
            }
            set
            {
                if (OverrideCellAdornments)
                {
                    for (int i = 0; i < this.Cells.Count; i++)
                    {
                        this.Cells[i].FontSetter = FontSetter.Default;
                    }
                }
                _fontSetter = value;
            }
        }

        /// <summary>
        /// 如果为false,则Row中的Cells设置不起作用
        /// </summary>
        public bool OverrideCellAdornments
        {
            get
            {
                return _overrideCellAdornments;
            }
            set
            {
                _overrideCellAdornments = value;
            }
        }

        public int RowIndex
        {
            get
            {
                // A row that legitimately sits at index 0 calls Table.SetRowIndex again on every
                // read, because 0 cannot be told apart from unassigned.
                if (this.Table != null && _rowIndex == 0)
                {
                    this.Table.SetRowIndex();
                }
                return _rowIndex;
            }
            set
            {
                _rowIndex = value;
            }
        }

        /// <summary>
        /// 所属Table
        /// </summary>
        public Table Table
        {
            get
            {
                return _table;
            }
            set
            {
                // Only the reference is stored, so the row is not added to that table's rows here.
                _table = value;
            }
        }

        #endregion
    }
}
