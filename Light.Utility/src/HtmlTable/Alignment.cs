/*
 * Default is the zero value, so an Alignment that is never set inherits.
 */
namespace Light.Utility.HtmlTable
{
    /// <summary>
    /// 单元格对齐方式，Default 表示沿用上一级（行、表）的设置
    /// </summary>
    public enum Alignment
    {
        Default,
        Left,
        Center,
        Right,
        Justify
    }
}
