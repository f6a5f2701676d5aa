/*
 * Builds a table of named date and time strings from a seed date and substitutes them into report
 * queries' SQL and descriptions. ResolveSpecialParameters fills the shared Parameters dictionary
 * with one string per placeholder name. GetSQLQueries then walks that dictionary recursively,
 * replacing each "<%Name%>" marker, and when no entries remain it adds the finished copy to the
 * public Queries list. ResolveQueries runs GetSQLQueries over each entry of SourceQueries.
 * ResolveSpecialParameters has to run first, because with an empty dictionary the SQL passes
 * through unchanged. All state is static, so every caller shares one dictionary and one result
 * list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ReportGenerator.DataAccess;
using Gurock.SmartInspect;
using System.Text.RegularExpressions;

namespace ReportGenerator.Reporting.CustomReports
{
    public class CustomReportHelper
    {
        /// <summary>
        /// Source queries whose SQL and description may contain &lt;%Name%&gt; placeholders;
        /// ResolveQueries feeds each one to GetSQLQueries.
        /// </summary>
        private static readonly List<Query> SourceQueries = new List<Query>();
        /// <summary>
        /// Expanded copies produced by GetSQLQueries, with every known placeholder replaced.
        /// </summary>
        public static readonly List<Query> Queries = new List<Query>();
        /// <summary>
        /// Maps a placeholder name, without the &lt;% %&gt; delimiters, to its replacement strings.
        /// Each string in a list yields its own expanded query, so lists with several entries
        /// multiply the output; every list set in this class holds exactly one entry.
        /// </summary>
        private static readonly Dictionary<string, List<string>> Parameters =
            new Dictionary<string, List<string>>();

        /// <summary>
        /// The try/catch sits inside the loop so that a failure on one source query is logged and
        /// the remaining queries are still processed.
        /// </summary>
        public static void ResolveQueries()
        {
            foreach (var query in SourceQueries)
                try
                {
                    SiAuto.Main.LogString(Level.Message, "ReportingServices::Report:ResolveQueries:Resolving parameters in query", query.SQL);
                    GetSQLQueries(query);
                }
                catch (Exception exception)
                {
                    SiAuto.Main.LogException("ReportingServices::Report:ResolveQueries:Error resolving parameters", exception);
                }
        }

        /// <summary>
        /// Rebuilds every date-derived placeholder from seedDate, plus the caller's URL parameter
        /// string. Each assignment uses the indexer, so a second call overwrites earlier values
        /// under the same key instead of throwing on duplicates. Unprefixed date entries use the
        /// invariant culture's general format, MM/dd/yyyy HH:mm:ss; SQL-prefixed ones use the
        /// sortable "s" format.
        /// </summary>
        public static void ResolveSpecialParameters(DateTime seedDate, string urlParameters)
        {
            try
            {
                // Rebuilding the date from year, month and day drops seedDate's time of day, so a
                // seed taken at 14:30 still yields 00:00:00 here and in every date entry built the
                // same way.
                Parameters["Today"] = new List<string> {
                         new DateTime(seedDate.Year, seedDate.Month, seedDate.Day).
                                      ToString(CultureInfo.InvariantCulture)};
                Parameters["Yesterday"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, seedDate.Day).
                                          AddDays(-1).ToString(CultureInfo.InvariantCulture) };
                Parameters["Tomorrow"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, seedDate.Day).
                                         AddDays(1).ToString(CultureInfo.InvariantCulture) };
                // This is the only value that keeps the seed's time. The format runs under the
                // current culture, and in a custom format the colon stands for that culture's time
                // separator.
                Parameters["Time"] = new List<string> { seedDate.ToString("HH:mm:ss") };

                Parameters["FirstDayOfMonth"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, 1).
                                                ToString(CultureInfo.InvariantCulture) };
                // Adding one month to the first of the month and stepping back one day reaches the
                // last day whatever the month's length: February in a leap year gives the 29th,
                // April gives the 30th.
                Parameters["LastDayOfMonth"] =
                    new List<string>
                    {
                        new DateTime(seedDate.Year, seedDate.Month, 1).AddMonths(1).AddDays(-1).
                        ToString(CultureInfo.InvariantCulture)
                    };

                // AddMonths(-1) from the first of January wraps into December of the previous
                // year.
                Parameters["FirstDayOfLastMonth"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, 1).
                                                    AddMonths(-1).ToString(CultureInfo.InvariantCulture) };
                // The day before the first of this month is the last day of the previous month, so
                // no month-length lookup is needed.
                Parameters["LastDayOfLastMonth"] =
                    new List<string>
                    {
                        new DateTime(seedDate.Year, seedDate.Month, 1).AddDays(-1).
                        ToString(CultureInfo.InvariantCulture)
                    };

                Parameters["FirstDayOfNextMonth"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, 1).
                                                    AddMonths(1).ToString(CultureInfo.InvariantCulture) };
                // First of this month plus two months minus one day; a January seed gives the last
                // day of February, 28 or 29.
                Parameters["LastDayOfNextMonth"] =
                    new List<string>
                    {
                        new DateTime(seedDate.Year, seedDate.Month, 1).AddMonths(2).AddDays(-1).
                        ToString(CultureInfo.InvariantCulture)
                    };

                Parameters["FirstDayOfYear"] = new List<string> { new DateTime(seedDate.Year, 1, 1).
                                               ToString(CultureInfo.InvariantCulture) };
                // December 31 exists in every year, so the year-end values here and their shifted
                // versions below need no month arithmetic.
                Parameters["LastDayOfYear"] = new List<string> { new DateTime(seedDate.Year, 12, 31).
                                              ToString(CultureInfo.InvariantCulture) };

                Parameters["FirstDayOfLastYear"] = new List<string> { new DateTime(seedDate.Year, 1, 1).
                                                   AddYears(-1).ToString(CultureInfo.InvariantCulture) };
                Parameters["LastDayOfLastYear"] = new List<string> { new DateTime(seedDate.Year, 12, 31).
                                                  AddYears(-1).ToString(CultureInfo.InvariantCulture) };

                Parameters["FirstDayOfNextYear"] = new List<string> { new DateTime(seedDate.Year, 1, 1).
                                                   AddYears(1).ToString(CultureInfo.InvariantCulture) };
                Parameters["LastDayOfNextYear"] = new List<string> { new DateTime(seedDate.Year, 12, 31).
                                                  AddYears(1).ToString(CultureInfo.InvariantCulture) };

                // Weeks here run Monday to Sunday. Sunday (DayOfWeek 0) is remapped to 7 so the
                // offset -(day)+1 always lands on Monday: a Wednesday (3) steps back 2 days, a
                // Sunday (7) steps back 6, a Monday (1) stays put. This ignores the culture's
                // first weekday, which the calendar-week entries below do use.
                Parameters["FirstDayOfWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1)).
                                ToString(CultureInfo.InvariantCulture)
					        };
                // Monday plus 6 is the Sunday that ends the same week.
                Parameters["LastDayOfWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(6)).ToString(CultureInfo.InvariantCulture)
					        };

                // Last week runs from this week's Monday minus 7 to the day before this Monday,
                // the previous Sunday.
                Parameters["FirstDayOfLastWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(-7)).
                                ToString(CultureInfo.InvariantCulture)
					        };
                Parameters["LastDayOfLastWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(-1)).ToString(CultureInfo.InvariantCulture)
					        };

                // Next week spans this Monday +7 through +13 days, Monday to Sunday.
                Parameters["FirstDayOfNextWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(7)).ToString(CultureInfo.InvariantCulture)
					        };
                Parameters["LastDayOfNextWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(13)).ToString(CultureInfo.InvariantCulture)
					        };

                // Working weeks share the Monday start, so this value equals FirstDayOfWeek; the
                // end is Monday+4, the Friday.
                Parameters["FirstDayOfWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1)).
                                ToString(CultureInfo.InvariantCulture)
					        };
                Parameters["LastDayOfWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(4)).ToString(CultureInfo.InvariantCulture)
					        };

                // Previous working week: Monday-7 to Monday-3, which is that week's Friday.
                Parameters["FirstDayOfLastWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(-7)).
                                ToString(CultureInfo.InvariantCulture)
					        };
                Parameters["LastDayOfLastWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(-3)).ToString(CultureInfo.InvariantCulture)
					        };

                // Next working week: Monday+7 to Monday+11, its Friday.
                Parameters["FirstDayOfNextWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(7)).ToString(CultureInfo.InvariantCulture)
					        };
                Parameters["LastDayOfNextWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(11)).ToString(CultureInfo.InvariantCulture)
					        };

                // The chain of ranges maps the month to its quarter's first month: 1-3 to 1, 4-6
                // to 4, 7-9 to 7, and the rest (10-12) to 10. A seed in May yields the first of
                // April.
                Parameters["FirstDayOfQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
                                        ToString(CultureInfo.InvariantCulture)
			                     };
                // Quarter start plus three months minus one day; for a May seed, first of April +3
                // months is first of July, minus one day is 30 June.
                Parameters["LastDayOfQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddMonths(3).
			                        AddDays(-1).ToString(CultureInfo.InvariantCulture)
			                     };

                // Three months back from the quarter start; for a January-to-March seed this is
                // the first of October of the previous year.
                Parameters["FirstDayOfLastQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddMonths(-3).ToString(CultureInfo.InvariantCulture)
			                     };
                // The day before this quarter starts is the last day of the previous quarter.
                Parameters["LastDayOfLastQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddDays(-1).ToString(CultureInfo.InvariantCulture)
			                     };

                // Next quarter starts three months after this one and, below, ends six months
                // after this quarter's start minus one day; a November seed gives the first of
                // January and 31 March of the following year.
                Parameters["FirstDayOfNextQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddMonths(3).ToString(CultureInfo.InvariantCulture)
			                     };
                Parameters["LastDayOfNextQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddMonths(6).
			                        AddDays(-1).ToString(CultureInfo.InvariantCulture)
			                     };

                // Week numbers come from the current culture fetched by name with GetCultureInfo,
                // so that culture's default CalendarWeekRule and FirstDayOfWeek apply rather than
                // user overrides. The same seed can therefore give different numbers under
                // different cultures. The number itself is written with invariant digits.
                Parameters["ThisCalendarWeek"] = new List<string>
					        {
						        CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).Calendar.GetWeekOfYear(seedDate,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.CalendarWeekRule,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.FirstDayOfWeek).
                                ToString(CultureInfo.InvariantCulture)
					        };
                // Shifting the seed by seven days before asking for the week number lets the
                // result cross the year boundary: a seed in week 1 gives the old year's last week
                // number, such as 52 or 53.
                Parameters["LastCalendarWeek"] = new List<string>
					        {
						        CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).Calendar.GetWeekOfYear
                                    (seedDate.AddDays(-7),
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.CalendarWeekRule,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.FirstDayOfWeek).
                                ToString(CultureInfo.InvariantCulture)
					        };
                Parameters["NextCalendarWeek"] = new List<string>
					        {
						        CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).Calendar.GetWeekOfYear
                                    (seedDate.AddDays(7),
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.CalendarWeekRule,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.FirstDayOfWeek).
                                ToString(CultureInfo.InvariantCulture)
					        };
                // Week number of 31 December of the seed's year. GetWeekOfYear counts within the
                // given year and does not roll into week 1 of the next, so this is the highest
                // number the year reaches under the culture's rule.
                Parameters["LastCalendarWeekOfYear"] = new List<string>
					        {
						        CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).Calendar.GetWeekOfYear
                                    (new DateTime(seedDate.Year, 12, 31),
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.CalendarWeekRule,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.FirstDayOfWeek).
                                ToString(CultureInfo.InvariantCulture)
					        };

                // Bare component numbers without padding: year, month or day alone.
                Parameters["ThisYear"] = new List<string> { seedDate.Year.ToString(CultureInfo.InvariantCulture) };
                Parameters["LastYear"] = new List<string> { seedDate.AddYears(-1).Year.ToString(CultureInfo.InvariantCulture) };
                Parameters["NextYear"] = new List<string> { seedDate.AddYears(1).Year.ToString(CultureInfo.InvariantCulture) };
                Parameters["ThisMonth"] = new List<string> { seedDate.Month.ToString(CultureInfo.InvariantCulture) };
                // AddMonths wraps the month number: a January seed gives 12 for LastMonth, and a
                // December seed gives 1 for NextMonth.
                Parameters["LastMonth"] =
                    new List<string> { seedDate.AddMonths(-1).Month.ToString(CultureInfo.InvariantCulture) };
                Parameters["NextMonth"] =
                    new List<string> { seedDate.AddMonths(1).Month.ToString(CultureInfo.InvariantCulture) };
                Parameters["ThisDay"] = new List<string> { seedDate.Day.ToString(CultureInfo.InvariantCulture) };
                // AddDays crosses month ends, so LastDay on the first of a month is the previous
                // month's last day, such as 31, and NextDay on a month's last day is 1.
                Parameters["LastDay"] =
                    new List<string> { seedDate.AddDays(-1).Day.ToString(CultureInfo.InvariantCulture) };
                Parameters["NextDay"] =
                    new List<string> { seedDate.AddDays(1).Day.ToString(CultureInfo.InvariantCulture) };

                // Two-digit forms via the MM and dd custom formats: month 3 becomes 03, day 7
                // becomes 07.
                Parameters["ThisMonthLeadingZero"] = new List<string> { seedDate.ToString("MM") };
                Parameters["LastMonthLeadingZero"] = new List<string> { seedDate.AddMonths(-1).ToString("MM") };
                Parameters["NextMonthLeadingZero"] = new List<string> { seedDate.AddMonths(1).ToString("MM") };
                Parameters["ThisDayLeadingZero"] = new List<string> { seedDate.ToString("dd") };
                Parameters["LastDayLeadingZero"] = new List<string> { seedDate.AddDays(-1).ToString("dd") };
                Parameters["NextDayLeadingZero"] = new List<string> { seedDate.AddDays(1).ToString("dd") };

                // The SQL-prefixed date entries repeat the ones above with the sortable "s"
                // format, yyyy-MM-ddTHH:mm:ss, which does not vary by culture; midnight dates come
                // out ending in T00:00:00.
                Parameters["SQLToday"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, seedDate.Day).
                                                            ToString("s") };
                Parameters["SQLYesterday"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, seedDate.Day).
                                                                AddDays(-1).ToString("s") };
                Parameters["SQLTomorrow"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, seedDate.Day).
                                                               AddDays(1).ToString("s") };

                Parameters["SQLFirstDayOfMonth"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, 1).
                                                                      ToString("s") };
                Parameters["SQLLastDayOfMonth"] =
                    new List<string>
                    {
                        new DateTime(seedDate.Year, seedDate.Month, 1).AddMonths(1).AddDays(-1).
                        ToString("s")
                    };

                Parameters["SQLFirstDayOfLastMonth"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, 1).
                                                                          AddMonths(-1).ToString("s") };
                Parameters["SQLLastDayOfLastMonth"] =
                    new List<string>
                    {
                        new DateTime(seedDate.Year, seedDate.Month, 1).AddDays(-1).
                        ToString("s")
                    };

                Parameters["SQLFirstDayOfNextMonth"] = new List<string> { new DateTime(seedDate.Year, seedDate.Month, 1).
                                                                          AddMonths(1).ToString("s") };
                Parameters["SQLLastDayOfNextMonth"] =
                    new List<string>
                    {
                        new DateTime(seedDate.Year, seedDate.Month, 1).AddMonths(2).AddDays(-1).
                        ToString("s")
                    };

                Parameters["SQLFirstDayOfYear"] = new List<string> { new DateTime(seedDate.Year, 1, 1).
                                                                     ToString("s") };
                Parameters["SQLLastDayOfYear"] = new List<string> { new DateTime(seedDate.Year, 12, 31).
                                                                    ToString("s") };

                Parameters["SQLFirstDayOfLastYear"] = new List<string> { new DateTime(seedDate.Year, 1, 1).
                                                                         AddYears(-1).ToString("s") };
                Parameters["SQLLastDayOfLastYear"] = new List<string> { new DateTime(seedDate.Year, 12, 31).
                                                                        AddYears(-1).ToString("s") };

                Parameters["SQLFirstDayOfNextYear"] = new List<string> { new DateTime(seedDate.Year, 1, 1).
                                                                         AddYears(1).ToString("s") };
                Parameters["SQLLastDayOfNextYear"] = new List<string> { new DateTime(seedDate.Year, 12, 31).
                                                                        AddYears(1).ToString("s") };

                // Same Monday-based week arithmetic as FirstDayOfWeek and its neighbours, only
                // formatted with "s".
                Parameters["SQLFirstDayOfWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1)).
                                    ToString("s")
					        };
                Parameters["SQLLastDayOfWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(6)).ToString("s")
					        };

                Parameters["SQLFirstDayOfLastWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(-7)).
                                    ToString("s")
					        };
                Parameters["SQLLastDayOfLastWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(-1)).ToString("s")
					        };

                Parameters["SQLFirstDayOfNextWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(7)).ToString("s")
					        };
                Parameters["SQLLastDayOfNextWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(13)).ToString("s")
					        };

                Parameters["SQLFirstDayOfWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1)).
                                    ToString("s")
					        };
                Parameters["SQLLastDayOfWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(4)).ToString("s")
					        };

                Parameters["SQLFirstDayOfLastWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(-7)).
                                    ToString("s")
					        };
                Parameters["SQLLastDayOfLastWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(-3)).ToString("s")
					        };

                Parameters["SQLFirstDayOfNextWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(7)).ToString("s")
					        };
                Parameters["SQLLastDayOfNextWorkingWeek"] = new List<string>
					        {
						        (seedDate.Date.AddDays(
						    	    -(int) (seedDate.DayOfWeek == DayOfWeek.Sunday ? (DayOfWeek) 7 : seedDate.DayOfWeek) + 1).
						    	    AddDays(11)).ToString("s")
					        };

                // Same quarter mapping and offsets as FirstDayOfQuarter and its neighbours,
                // formatted with "s".
                Parameters["SQLFirstDayOfQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
                                        ToString("s")
			                     };
                Parameters["SQLLastDayOfQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddMonths(3).
			                        AddDays(-1).ToString("s")
			                     };

                Parameters["SQLFirstDayOfLastQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddMonths(-3).ToString("s")
			                     };
                Parameters["SQLLastDayOfLastQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddDays(-1).ToString("s")
			                     };

                Parameters["SQLFirstDayOfNextQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddMonths(3).ToString("s")
			                     };
                Parameters["SQLLastDayOfNextQuarter"] = new List<string>
			                     {
			                        new DateTime(
			                             seedDate.Year,
			                             seedDate.Month >= 1 && seedDate.Month <= 3 ? 1
			                                 : seedDate.Month >= 4 && seedDate.Month <= 6 ? 4
			                                 : seedDate.Month >= 7 && seedDate.Month <= 9 ? 7
			                                 : 10, 1).
			                        AddMonths(6).
			                        AddDays(-1).ToString("s")
			                     };

                // These calendar-week entries produce exactly the same strings as their unprefixed
                // counterparts, so either placeholder spelling resolves to the same number.
                Parameters["SQLThisCalendarWeek"] = new List<string>
					        {
						        CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).Calendar.GetWeekOfYear(seedDate,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.CalendarWeekRule,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.FirstDayOfWeek).
                                ToString(CultureInfo.InvariantCulture)
					        };
                Parameters["SQLLastCalendarWeek"] = new List<string>
					        {
						        CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).Calendar.GetWeekOfYear
                                    (seedDate.AddDays(-7),
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.CalendarWeekRule,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.FirstDayOfWeek).
                                ToString(CultureInfo.InvariantCulture)
					        };
                Parameters["SQLNextCalendarWeek"] = new List<string>
					        {
						        CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).Calendar.GetWeekOfYear
                                    (seedDate.AddDays(7),
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.CalendarWeekRule,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.FirstDayOfWeek).
                                ToString(CultureInfo.InvariantCulture)
					        };
                Parameters["SQLLastCalendarWeekOfYear"] = new List<string>
					        {
						        CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).Calendar.GetWeekOfYear
                                    (new DateTime(seedDate.Year, 12, 31),
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.CalendarWeekRule,
                                    CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.FirstDayOfWeek).
                                ToString(CultureInfo.InvariantCulture)
					        };

                // The numeric entries likewise equal ThisYear through NextDay above, since bare
                // integers have no SQL-specific form here.
                Parameters["SQLThisYear"] = new List<string> { seedDate.Year.ToString(CultureInfo.InvariantCulture) };
                Parameters["SQLLastYear"] = new List<string> { seedDate.AddYears(-1).Year.ToString(CultureInfo.InvariantCulture) };
                Parameters["SQLNextYear"] = new List<string> { seedDate.AddYears(1).Year.ToString(CultureInfo.InvariantCulture) };
                Parameters["SQLThisMonth"] = new List<string> { seedDate.Month.ToString(CultureInfo.InvariantCulture) };
                Parameters["SQLLastMonth"] =
                    new List<string> { seedDate.AddMonths(-1).Month.ToString(CultureInfo.InvariantCulture) };
                Parameters["SQLNextMonth"] =
                    new List<string> { seedDate.AddMonths(1).Month.ToString(CultureInfo.InvariantCulture) };
                Parameters["SQLThisDay"] = new List<string> { seedDate.Day.ToString(CultureInfo.InvariantCulture) };
                Parameters["SQLLastDay"] =
                    new List<string> { seedDate.AddDays(-1).Day.ToString(CultureInfo.InvariantCulture) };
                Parameters["SQLNextDay"] =
                    new List<string> { seedDate.AddDays(1).Day.ToString(CultureInfo.InvariantCulture) };

                // Stored exactly as passed and substituted verbatim wherever <%UrlParameters%>
                // appears; a null value makes string.Replace remove the marker.
                Parameters["UrlParameters"] = new List<string> {urlParameters};

                // Logs the whole dictionary only after every entry was set.
                SiAuto.Main.LogDictionary(Level.Message, "ReportGenerator::CustomReportHelpers:ResolveSpecialParameters:Special parameters", Parameters);
            }
            catch (Exception exception)
            {
                // Any exception stops the fill at that point. For a seed in year 9999, calls such
                // as AddYears(1) leave DateTime's range and throw. Keys assigned before that hold
                // new values, and later ones keep whatever an earlier call left.
                SiAuto.Main.LogException("ReportGenerator::CustomReportHelpers:ResolveQueries:Error resolving special parameters", exception);
            }
        }

        /// <summary>
        /// Expands one query by recursion over Parameters. Each level takes one entry out of the
        /// dictionary, calls itself once per value with that entry's marker replaced, then restores
        /// the entry. When the dictionary is empty, the fully substituted copy is added to Queries.
        /// With n entries the recursion goes n levels deep, and the number of copies is the product
        /// of the list lengths; an empty list produces none.
        /// </summary>
        public static void GetSQLQueries(Query Query)
        {
            Queries.Clear();
            try
            {
                // Base case: every parameter has been substituted along this path, or none were
                // ever set.
                if (Parameters.Count == 0)
                {
                    // Name gets a numeric suffix from Queries.Count + 1. OriginalName keeps the
                    // incoming name, which the recursive calls pass through unchanged, so it is
                    // the source query's name. Timeout and Type are carried over.
                    var newQuery = new Query
                    {
                        Name = Query.Name + (Queries.Count + 1), 
                        OriginalName = Query.Name, 
                        Description = Query.Description, 
                        SQL = Query.SQL, 
                        Timeout = Query.Timeout,
                        Type = Query.Type
                    };

                    // Strips the characters ? : / * " < > | from the description only. A marker
                    // left unreplaced, such as <%Foo%> with no Foo entry, loses its angle brackets
                    // and ends up as %Foo%, while the SQL keeps the marker intact.
                    newQuery.Description = Regex.Replace(newQuery.Description, "[?:/*\"<>|]", "");

                    // List.Contains compares through Query's own Equals, so duplicates are skipped
                    // only as far as that equality recognizes them.
                    if (!Queries.Contains(newQuery))
                    {
                        Queries.Add(newQuery);
                        SiAuto.Main.LogObject(Level.Message, "ReportGenerator::CustomReportHelpers:ResolveQueries:Resolved query", newQuery);
                    }
                }
                else
                {
                    // Reads whichever entry the dictionary enumerates first; the foreach with
                    // break serves only to fetch one entry. Parameters is non-empty on this
                    // branch, so ParameterName is always set.
                    var ParameterName = string.Empty;
                    List<string> ParameterValues = null;
                    foreach (var parameter in Parameters)
                    {
                        ParameterName = parameter.Key;
                        ParameterValues = parameter.Value;
                        break;
                    }

                    // Removing the entry before recursing shrinks the dictionary toward the base
                    // case. Without it the same key would be chosen again at every level and the
                    // recursion would never end.
                    Parameters.Remove(ParameterName);

                    try
                    {
                    // A null list skips recursion entirely, so this path produces no copies.
                    if (ParameterValues != null)
                        foreach (var value in ParameterValues)
                        {
                            // The marker is the key wrapped in <% and %>, matched by
                            // case-sensitive ordinal Replace. The delimiters keep Today from
                            // matching inside <%SQLToday%>, or LastDay inside <%LastDayOfMonth%>.
                            // A null Description or SQL throws here; the finally restores the
                            // entry before the catch below logs the error.
                            GetSQLQueries(new Query
                                        {
                                            Name = Query.Name, 
                                            Description = Query.Description.Replace("<%" + ParameterName + "%>", value),
                                            SQL = Query.SQL.Replace("<%" + ParameterName + "%>", value),
                                            Timeout = Query.Timeout,
                                            Type = Query.Type
                                        });
                        }

                    }
                    finally
                    {
                        // Puts the entry back whether or not the loop threw, so Parameters has the
                        // same keys after the call as before and the next source query sees every
                        // placeholder again.
                        Parameters[ParameterName] = ParameterValues;
                    }
                }
            }
            catch (Exception exception)
            {
                // Each recursion level has its own handler, so a failure inside one value's nested
                // call is logged there, and the remaining values at the calling level still run.
                SiAuto.Main.LogException("ReportGenerator::CustomReportHelpers:GetSQLQueries:Error resolving query", exception);
            }
        }
    }
}
