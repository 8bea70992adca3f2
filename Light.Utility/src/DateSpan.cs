/*
 * Calendar enums. DateSpan numbers from 0 by default, while Quarter and Month start at 1 so their
 * values match ordinary quarter and month numbers; for example, March is 3, as in DateTime.Month.
 */
namespace Light.Utility
{
    /// <summary>
    /// 时间跨度
    /// </summary>
    public enum DateSpan
    {
        Year,
        Quarter,
        Month,
        Day
    }

    /// <summary>
    /// 季度
    /// </summary>
    public enum Quarter
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4
    }

    /// <summary>
    /// 月份，January 为 1
    /// </summary>
    public enum Month
    {
        January = 1,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }
}
