namespace Light.Utility.HtmlTable
{
    /// <summary>
    /// 表格列
    /// </summary>
    public class Column
    {
    }
}
