/*
 * Renders a Table model, or a DataTable converted into one, as an HTML table with inline styling.
 * GetHtml(Table) stores the table in _table and then joins four pieces in order: the title and
 * opening table tag, the column-header row, the body rows, and the closing tag. Every cell goes
 * through GetCell, which uses GetHexColor for its colours and HTML-encodes its text and URL.
 */
using System.Data;
using System.Drawing;
using System.Net;

namespace Light.Utility.HtmlTable
{
    public class HtmlTableMaker
    {
        /// <summary>
        /// Shared by the private builders, which read it without checking for null, so they only
        /// work after GetHtml(Table) has set it.
        /// </summary>
        private Table _table = null;
        private string sTable = string.Empty;

        private string GetCell(Cell c)
        {
            //输出单元格（包含背景颜色、文字、超链接等信息）
            string sCell = string.Empty;
            // Each cell draws only its bottom and right borders; the table tag in GetHeader draws
            // the top and left edges, so adjacent cells never draw a doubled line.
            sCell = "<td bgcolor=" + GetHexColor(c.BackColor) + " align=" + c.Align +
                " style='border-top:none;border-left:none;border-bottom:solid gray 1.0pt;border-right:solid gray 1.0pt;background:" +
                GetHexColor(c.BackColor) + ";padding:1.5pt 1.5pt 1.5pt 1.5pt'>" +
                "<p class=MsoNormal>";
            if (c.FontSetter.Bold == true)
                sCell += "<b>";

            // FontSize is used twice: as the legacy font size attribute and as a point size in the
            // CSS.
            sCell += "<font size=" + c.FontSetter.FontSize + " face=" + c.FontSetter.FontFace +
                    " color=" + GetHexColor(c.FontSetter.FontColor) + "><span " +
                    "style='font-size:" + c.FontSetter.FontSize + "pt;font-family:" +
                    c.FontSetter.FontFace;

            if (c.FontSetter.Bold == true)
                sCell += ";font-weight:bold";
            if (c.FontSetter.Italic == true)
                sCell += ";font-style:italic";
            sCell += "'>";

            // The URL is encoded before it goes into the href attribute, so quotes or angle
            // brackets in it cannot break the markup.
            if (c.IsLink == true)
                sCell += "<a href=\"" + WebUtility.HtmlEncode(c.Url) + "\" target=\"_blank\">";

            sCell += WebUtility.HtmlEncode(c.Text);

            // A non-link cell gets a trailing &nbsp; so a cell with empty text still renders with
            // height; link cells skip it.
            if (c.IsLink == true)
                sCell += "</a>";
            else
                sCell += "&nbsp;";

            sCell += "</span></font>";

            // Tags close in the reverse order they opened, ending with the bold that was opened
            // first.
            if (c.FontSetter.Bold == true)
                sCell += "</b>";

            sCell += "</p>";

            sCell += "</td>\n";
            return sCell;
        }
        private string GetColumnHeader()
        {
            string sColumnHeader = string.Empty;
            sColumnHeader = "<tr>\n";
            // Emits one cell for each header cell, whatever ColumnCount says.
            for (int i = 0; i < _table.ColumnHeader.Cells.Count; i++)
            {
                sColumnHeader += this.GetCell(_table.ColumnHeader.Cells[i]);
            }
            sColumnHeader += "</tr>\n\n";
            return sColumnHeader;
        }
        private string GetFooter()
        {
            return "</table>";
        }
        private string GetHeader()
        {
            string sHeader = "<b><font size=1 face=Tahoma color=#880000><span " +
                "style='font-size:8pt;font-family:Tahoma;font-weight:bold;'>" + WebUtility.HtmlEncode(_table.Title)
                + "</span></font></b>\n\n";
            // Draws only the top and left table borders, which complete the grid with the cells'
            // bottom and right borders.
            sHeader += "<table class=MsoNormalTable border=" + _table.Border + " cellspacing=" +
                _table.CellSpacing + " cellpadding=" + _table.CellPadding +
                " style='border-top:solid gray 1.0pt;border-left:solid gray 1.0pt;" +
                "border-bottom:none;border-right:none'></br>\n\n";

            return sHeader;
        }
        /// <summary>
        /// Alpha is dropped. Each channel is padded to two hex digits, so for example (5, 200, 16)
        /// becomes "05", "C8" and "10", giving "#05C810".
        /// </summary>
        private string GetHexColor(Color c)
        {
            //获得颜色的HTML代码
            if (c == Color.Empty)
                return "#000000";
            string sc = "#";
            if (c.R.ToString("X").Length == 1)
                sc += "0";
            sc += c.R.ToString("X");

            if (c.G.ToString("X").Length == 1)
                sc += "0";
            sc += c.G.ToString("X");

            if (c.B.ToString("X").Length == 1)
                sc += "0";
            sc += c.B.ToString("X");

            return sc;
        }

        public string GetHtml(Table table)
        {
            //根据Table获得HTML代码
            sTable = string.Empty;
            if (table != null)
            {
                _table = table;
                sTable = this.GetHeader();
                sTable += this.GetColumnHeader();
                sTable += this.GetRows();
                sTable += this.GetFooter();
            }
            return sTable;
        }

        public string GetHtml(System.Data.DataTable dataTable, string tableTitle)
        {
            //利用DataTable获得HTML代码
            try
            {
                // A null DataTable gives an empty string, while any exception thrown later gives
                // null instead.
                if (dataTable == null)
                    return string.Empty;
                Table table = new Table();
                table.Title = tableTitle;
                table.ColumnCount = dataTable.Columns.Count;
                Cell c;
                for (int i = 0; i < table.ColumnCount; i++)
                {
                    c = new Cell();
                    c.Text = dataTable.Columns[i].ColumnName;
                    table.ColumnHeader.Cells.Add(c);
                }
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    Row row = new Row();
                    for (int j = 0; j < table.ColumnCount; j++)
                    {
                        c = new Cell();
                        try
                        {
                            // If reading a value throws, the error is ignored and the cell is
                            // still added, so every row keeps ColumnCount cells.
                            c.Text = dataTable.Rows[i][j].ToString();
                        }
                        catch { }
                        row.Cells.Add(c);
                    }
                    table.Rows.Add(row);
                }
                // Renders the converted model through the same path as a hand-built Table.
                return this.GetHtml(table);
            }
            catch { return null; }
        }
        private string GetRows()
        {
            //输入每行的HTML代码
            string sRows = string.Empty;
            // Each row emits its own number of cells, so rows shorter or longer than the header
            // are not padded or trimmed.
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                sRows += "<tr>";
                for (int j = 0; j < _table.Rows[i].Cells.Count; j++)
                {
                    sRows += this.GetCell(_table.Rows[i].Cells[j]);
                }
                sRows += "</tr>\n\n";
            }
            return sRows;
        }
    }
}
