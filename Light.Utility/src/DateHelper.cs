/*
 * Does calendar arithmetic on DateTime: whole-unit differences between two instants, and start and
 * end boundaries of days, Sunday-based weeks, months, quarters and years. Boundaries are available
 * for a given date or relative to the local clock. GetStartOf and GetEndOf dispatch on DateSpan to
 * the boundary helpers, and quarter boundaries come from GetMonth and GetQuarter. Ends fall at
 * 23:59:59 with zero milliseconds, not at the last tick of the period.
 */
using System;

    namespace Light.Utility {
	    public static class DateHelper {

            /// <summary>
            /// One millisecond after DateTime.MinValue, giving a sentinel that differs from
            /// default(DateTime).
            /// </summary>
            public static DateTime Empty = DateTime.MinValue.AddMilliseconds(1);

		    #region 时间差类
		    public static int Days(DateTime t1, DateTime t2){
			    // The difference is t1 minus t2, truncated toward zero: 1.9 days gives 1 and -1.9
			    // days gives -1.
			    TimeSpan ts = new TimeSpan(t1.Ticks - t2.Ticks);
			    return Convert.ToInt32(System.Math.Truncate(ts.TotalDays));
		    }
		    public static int Hours(DateTime t1, DateTime t2){
			    TimeSpan ts = new TimeSpan(t1.Ticks - t2.Ticks);
			    return Convert.ToInt32(System.Math.Truncate(ts.TotalHours));
		    }
		    public static int Minutes(DateTime t1, DateTime t2){
			    TimeSpan ts = new TimeSpan(t1.Ticks - t2.Ticks);
			    return Convert.ToInt32(System.Math.Truncate(ts.TotalMinutes));
		    }
		    public static int Months(DateTime t1, DateTime t2){
			    // Counts whole calendar months by stepping t1 one month toward t2 until it passes.
			    // The result is positive when t1 is later and negative when it is earlier. Trace
			    // with t1 = Mar 15 and t2 = Jan 20: it steps to Feb 15 (count 1), then to Jan 15
			    // (count 2), which is before Jan 20, so the loop stops and the decrement gives 1.
			    // Equal dates give 0.
			    bool bFuture = t1 < t2;
			    int iRet = 0;
			    do {
				    iRet++;
				    // AddMonths clamps to the month's last day, and later steps continue from the
				    // clamped day: Jan 31 moved forward becomes Feb 28 or 29, then Mar 28 or 29.
				    t1 = t1.AddMonths( bFuture ? 1 : -1 );
			    } while (bFuture ? t1 <= t2 : t1 >= t2);
			    iRet--;
			    return bFuture ? -iRet : iRet;
		    }
		    public static int Seconds(DateTime t1, DateTime t2){
			    TimeSpan ts = new TimeSpan(t1.Ticks - t2.Ticks);
			    // Convert.ToInt32 throws OverflowException when the span exceeds the int range,
			    // which for seconds is roughly 68 years.
			    return Convert.ToInt32(System.Math.Truncate(ts.TotalSeconds));
		    }
		    public static int Years(DateTime t1, DateTime t2){
			    // Uses the same stepping as Months, by years; AddYears moves Feb 29 to Feb 28 in a
			    // non-leap year.
			    bool bFuture = t1 < t2;
			    int iRet = 0;
			    do {
				    iRet++;
				    t1 = t1.AddYears(bFuture ? 1 : -1);
			    } while ( bFuture ? t1 <= t2 : t1 >= t2);
			    iRet--;
			    return bFuture ? -iRet : iRet;
		    }
		    #endregion
		
		    #region 上个月、这个月、下个月时间的起始与结束
		    public static DateTime GetStartOf(DateTime date, DateSpan span){
			    switch (span) {
				    case DateSpan.Year:
					    return GetStartOfYear(date);
				    case DateSpan.Quarter:
					    return GetStartOfQuarter(date, GetQuarter(date));
				    case DateSpan.Month:
					    return GetStartOfMonth(date);
				    default:
					    // Any span other than Year, Quarter or Month falls back to the day
					    // boundary.
					    return GetStartOfDay(date);
			    }
		    }
		    public static DateTime GetEndOf(DateTime date, DateSpan span){
			    switch (span) {
				    case DateSpan.Year:
					    return GetEndOfYear(date);
				    case DateSpan.Quarter:
					    return GetEndOfQuarter(date, GetQuarter(date));
				    case DateSpan.Month:
					    return GetEndOfMonth(date);
				    default:
					    return GetEndOfDay(date);
			    }
		    }
		    #region 取得一天的开始与结束：0:0:0与23:59:59
		    public static DateTime GetStartOfDay(this DateTime date) {
			    return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0);
		    }
		
		    public static DateTime GetEndOfDay(this DateTime date) {
			    // Milliseconds are zero, so 23:59:59.500 compares greater than this value.
			    return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 0);
		    }

		    public static DateTime GetStartOfCurrentDay() {
			    return GetStartOfDay(DateTime.Now);
		    }

		    public static DateTime GetEndOfCurrentDay() {
			    return GetEndOfDay(DateTime.Now);
		    }
		
		    #endregion
		
		     #region 取得一星期的开始与结束：星期日-星期六
		    public static DateTime GetStartOfCurrentWeek() {
			    // DayOfWeek counts from Sunday as 0, so subtracting it lands on Sunday; on a
			    // Wednesday (3) the start is three days back.
			    int iDayOfWeek = (int)DateTime.Now.DayOfWeek;
			    DateTime aTime = DateTime.Now.Subtract(TimeSpan.FromDays(iDayOfWeek));
			    return new DateTime(aTime.Year, aTime.Month, aTime.Day,0, 0, 0, 0);
		    }
		
		    public static DateTime GetStartOfLastWeek() {
			    // Adding 7 moves one more week back, to the previous Sunday.
			    int iDayOfWeek = (int)DateTime.Now.DayOfWeek+7;
			    DateTime aTime = DateTime.Now.Subtract(TimeSpan.FromDays(iDayOfWeek));
			    return new DateTime(aTime.Year, aTime.Month, aTime.Day, 0, 0, 0, 0);
		    }

		    public static DateTime GetEndOfCurrentWeek() {
			    // Six days after Sunday is Saturday, which closes the week.
			    DateTime aTime = GetStartOfCurrentWeek().AddDays(6);
			    return new DateTime(aTime.Year, aTime.Month, aTime.Day, 23, 59, 59, 0);
		    }
		    public static DateTime GetEndOfLastWeek() {
			    DateTime aTime = GetStartOfLastWeek().AddDays(6);
			    return new DateTime(aTime.Year, aTime.Month, aTime.Day, 23, 59, 59, 0);
		    }
		
		    #endregion

            #region 取得每月的第一天或最后一天，如：比如当前日期是2007-04-12，月初是2007-04-01，月底是2007-04-30
		    #region Month
		    public static DateTime GetStartOfMonth(DateTime date) {
			    return GetStartOfMonth(date.Month, date.Year);
		    }
		
		    public static DateTime GetStartOfCurrentMonth() {
			    return GetStartOfMonth(DateTime.Now.Month, DateTime.Now.Year);
		    }
		
		    public static DateTime GetStartOfLastMonth() {
                // AddMonths(-1) clamps the day, so Mar 31 becomes Feb 28 or 29, which still falls
                // in the previous month.
                return GetStartOfMonth(System.DateTime.Now.AddMonths(-1));
		    }
		
		    public static DateTime GetStartOfMonth(int Month, int Year) {
			    return new DateTime(Year, Month, 1, 0, 0, 0, 0);
		    }
		
		    public static DateTime GetEndOfMonth(DateTime date) {
			    return GetEndOfMonth(date.Month, date.Year);
		    }
		
		    public static DateTime GetEndOfCurrentMonth() {
			    return GetEndOfMonth(DateTime.Now.Month, DateTime.Now.Year);
		    }
		
		    public static DateTime GetEndOfLastMonth() {
                return GetEndOfMonth(System.DateTime.Now.AddMonths(-1));
		    }
		        
		    public static DateTime GetEndOfMonth(int Month, int Year) {
			    // DaysInMonth gives the last day of the month, for example 29 for February in a
			    // leap year.
			    return new DateTime(Year, Month, DateTime.DaysInMonth(Year, Month), 23, 59, 59, 0);
		    }
		    #endregion
		
		    #region Quarter
		
		    /// <summary>
		    /// Only the year of date is used; the quarter comes entirely from Qtr.
		    /// </summary>
		    public static DateTime GetStartOfQuarter(DateTime date, Quarter Qtr) {
			    return GetStartOfQuarter(date.Year, Qtr);
		    }
		
		    public static DateTime GetStartOfQuarter(int Year, Quarter Qtr) {
			    switch (Qtr) {
				    case Quarter.First:
					    return new DateTime(Year, 1, 1, 0, 0, 0, 0);
				    case Quarter.Second:
					    return new DateTime(Year, 4, 1, 0, 0, 0, 0);
				    case Quarter.Third:
					    return new DateTime(Year, 7, 1, 0, 0, 0, 0);
				    default:
					    // Fourth and any unlisted value both start on October 1.
					    return new DateTime(Year, 10, 1, 0, 0, 0, 0);
			    }
		    }
		
		    public static DateTime GetEndOfQuarter(DateTime date, Quarter Qtr) {
			    return GetEndOfQuarter(date.Year, Qtr);
		    }
		
		    public static DateTime GetEndOfQuarter(int Year, Quarter Qtr) {
			    if (Qtr == Quarter.First) {
				    // DaysInMonth for March, June, September and December is 31, 30, 30 and 31 in
				    // every year, so only the year changes the result.
				    return new DateTime(Year, 3, DateTime.DaysInMonth(Year, 3), 23, 59, 59, 0);
			    } else if (Qtr == Quarter.Second) {
				    return new DateTime(Year, 6, DateTime.DaysInMonth(Year, 6), 23, 59, 59, 0);
			    } else if (Qtr == Quarter.Third) {
				    return new DateTime(Year, 9, DateTime.DaysInMonth(Year, 9), 23, 59, 59, 0);
			    } else return new DateTime(Year, 12, DateTime.DaysInMonth(Year, 12), 23, 59, 59, 0);
		    }
		    #endregion
		
		    #region Year
		
		    public static DateTime GetStartOfCurrentYear() {
			    return GetStartOfYear(DateTime.Now.Year);
		    }
		
		    public static DateTime GetEndOfCurrentYear() {
			    return GetEndOfYear(DateTime.Now.Year);
		    }
		
		    public static DateTime GetStartOfLastYear() {
			    return GetStartOfYear(DateTime.Now.Year - 1);
		    }
		    public static DateTime GetEndOfLastYear() {
			    return GetEndOfYear(DateTime.Now.Year - 1);
		    }
		
		    public static DateTime GetStartOfYear(DateTime date) {
			    return GetStartOfYear(date.Year);
		    }
		    public static DateTime GetStartOfYear(int Year) {
			    return new DateTime(Year, 1, 1, 0, 0, 0, 0);
		    }
		
		    public static DateTime GetEndOfYear(DateTime date) {
			    return GetEndOfYear(date.Year);
		    }
		    public static DateTime GetEndOfYear(int Year) {
			    return new DateTime(Year, 12, DateTime.DaysInMonth(Year, 12), 23, 59, 59, 0);
		    }
		    #endregion
		    #endregion
		
		    #endregion
		
		    public static Month GetMonth(DateTime date) {
			    switch (date.Month) {
				    case 1:
					    return Month.January;
				    case 2:
					    return Month.February;
				    case 3:
					    return Month.March;
				    case 4:
					    return Month.April;
				    case 5:
					    return Month.May;
				    case 6:
					    return Month.June;
				    case 7:
					    return Month.July;
				    case 8:
					    return Month.August;
				    case 9:
					    return Month.September;
				    case 10:
					    return Month.October;
				    case 11:
					    return Month.November;
				    default:
					    // Only month 12 reaches this branch, because DateTime.Month is always
					    // between 1 and 12.
					    return Month.December;
			    }
		    }
		
		    public static Quarter GetQuarter(DateTime date) {
			    return GetQuarter(GetMonth(date));
		    }
		
		    public static Quarter GetQuarter(Month Month) {
			    // Anything above 9 becomes Fourth, and any value at or below 3, including 0 or
			    // negatives, becomes First.
			    if (( int ) Month <= 3) { //1-3
				    return Quarter.First;
			    } else if (( int ) Month >= 4 && ( int ) Month <= 6) { //4-6
				    return Quarter.Second;
			    } else if (( int ) Month >= 7 && ( int ) Month <= 9) { //7-9
				    return Quarter.Third;
			    } else return Quarter.Fourth; //10-12
		    }
	    }
    }
