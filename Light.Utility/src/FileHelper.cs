/*
 * Writes a DataTable or DataSet to a file in one of three formats. Text output is built row by row
 * through AppendLine, and XML comes from ADO.NET's own WriteXml with the schema embedded. Excel
 * output is HTML produced by HtmlTableMaker. Text and HTML files are written with
 * File.WriteAllText in UTF-8, which replaces any existing file.
 */
using System.Data;
using System.IO;
using System.Text;
using Light.Utility.HtmlTable;

namespace Light.Utility
{
    /// <summary>
    /// 导出文件类型
    /// </summary>
    public enum DataFileType
    {
        Txt,
        Xml,
        Excel
    }

    /// <summary>
    /// 将数据导出为文件
    /// </summary>
    public class FileHelper
    {
        /// <summary>
        /// Txt：首行为列名、以制表符分隔的文本；Xml：表自身的 WriteXml；Excel：HtmlTableMaker 生成的 HTML 表格
        /// </summary>
        public void Export(DataTable table, string path, DataFileType type)
        {
            switch (type)
            {
                case DataFileType.Txt:
                    StringBuilder text = new StringBuilder();
                    AppendLine(text, table.Columns.Count, i => table.Columns[i].ColumnName);
                    foreach (DataRow row in table.Rows)
                    {
                        // Each cell goes through ToString, so a DBNull cell becomes an empty
                        // field.
                        AppendLine(text, table.Columns.Count, i => row[i].ToString());
                    }
                    File.WriteAllText(path, text.ToString(), Encoding.UTF8);
                    break;
                case DataFileType.Xml:
                    table.WriteXml(path, XmlWriteMode.WriteSchema);
                    break;
                // Catches Excel and any other value, so only Txt and Xml get their own handling.
                default:
                    File.WriteAllText(path, new HtmlTableMaker().GetHtml(table, table.TableName), Encoding.UTF8);
                    break;
            }
        }

        /// <summary>
        /// Txt 只导出第一个表；Xml 导出整个数据集；Excel 每个表一个 HTML 表格
        /// </summary>
        public void Export(DataSet dataset, string path, DataFileType type)
        {
            if (type == DataFileType.Xml)
            {
                dataset.WriteXml(path, XmlWriteMode.WriteSchema);
            }
            else if (type == DataFileType.Txt)
            {
                // Needs at least one table; an empty DataSet throws here.
                Export(dataset.Tables[0], path, type);
            }
            else
            {
                StringBuilder html = new StringBuilder();
                foreach (DataTable table in dataset.Tables)
                {
                    // The tables are concatenated one after another into a single file.
                    html.Append(new HtmlTableMaker().GetHtml(table, table.TableName));
                }
                File.WriteAllText(path, html.ToString(), Encoding.UTF8);
            }
        }

        private static void AppendLine(StringBuilder text, int count, System.Func<int, string> cell)
        {
            // For count 3 and cells a, b and c this writes a, tab, b, tab, c, then a newline;
            // count 0 writes only the newline.
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    text.Append('\t');
                }
                text.Append(cell(i));
            }
            text.AppendLine();
        }
    }
}
