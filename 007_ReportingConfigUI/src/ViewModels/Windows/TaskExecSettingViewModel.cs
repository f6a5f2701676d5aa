using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.Views.Windows;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using WpfComponentsvaldaNo.ProgressDialogPro;

namespace ReportingConfig.UI.ViewModels.Windows
{
    /// <summary>
    /// ViewModel for <see cref="TaskExecSetting"/>.
    /// </summary>
    public class TaskExecSettingViewModel : ViewModelBase
    {
        #region Inner classes

        /// <summary>
        /// Encapsulate a date range.
        /// </summary>
        private class DateRange
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="firstDay"></param>
            /// <param name="lastDay"></param>
            public DateRange(DateTime firstDay, DateTime lastDay)
            {
                FirstDay = firstDay;
                LastDay = lastDay;
            }

            /// <summary>
            /// First day of the date range.
            /// </summary>
            public DateTime FirstDay { get; private set; }

            /// <summary>
            /// Last day of the date range.
            /// </summary>
            public DateTime LastDay { get; private set; }
        }

        #endregion Inner classes

        /// <summary>
        /// The <see cref="DisplayMode" /> property's name.
        /// </summary>
        public const string DisplayModePropertyName = "DisplayMode";

        /// <summary>
        /// The <see cref="FirstDate" /> property's name.
        /// </summary>
        public const string FirstDatePropertyName = "FirstDate";

        /// <summary>
        /// The <see cref="LastDate" /> property's name.
        /// </summary>
        public const string LastDatePropertyName = "LastDate";
        /// <summary>
        /// The <see cref="DisplayModeStr" /> property's name.
        /// </summary>
        public const string DisplayModeStrPropertyName = "DisplayModeStr";

        /// <summary>
        /// The <see cref="ExecutionSummary" /> property's name.
        /// </summary>
        public const string ExecutionSummaryPropertyName = "ExecutionSummary";

        /// <summary>
        /// The <see cref="Range" /> property's name.
        /// </summary>
        public const string RangePropertyName = "Range";

        /// <summary>
        /// The <see cref="IsExecutable" /> property's name.
        /// </summary>
        public const string IsExecutablePropertyName = "IsExecutable";

        #region Private fields
        
        /// <summary>
        /// Task that has to be generated.
        /// </summary>
        private ExecuteTaskWithNewData task;

        /// <summary>
        /// Calendar display mode.
        /// </summary>
        private CalendarMode displayMode;

        /// <summary>
        /// Command to execute the task.
        /// </summary>
        private RelayCommand executeTaskWithNewDataCommand;

        /// <summary>
        /// Dates of all reports which will be created.
        /// </summary>
        private readonly List<DateRange> dateRanges = new List<DateRange>();

        /// <summary>
        /// Summary of the execution.
        /// </summary>
        private string executionSummary;

        /// <summary>
        /// Indicates whether selected dates are enough to execute the task or not.
        /// </summary>
        private bool isExecutable = true;

        #endregion Private fields

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskExecSettingViewModel"/> class.
        /// </summary>
        public TaskExecSettingViewModel()
        {
            //Register to the OnExecuteTaskWithNewData message.
            Messenger.Default.Register<ExecuteTaskWithNewData>(this, OnExecuteTaskWithNewData);
        }

        #region Properties

        /// <summary>
        /// Indicates the calender shall display its data as a month view, a year view, or a decade
        /// view.
        /// </summary>
        public CalendarMode DisplayMode
        {
            get
            {
                return displayMode;
            }

            set
            {
                if (displayMode == value)
                {
                    return;
                }

                RaisePropertyChanging(DisplayModePropertyName);
                displayMode = value;
                RaisePropertyChanged(DisplayModePropertyName);
            }
        }

        /// <summary>
        /// Gets the ExecuteTaskWithNewDataCommand.
        /// </summary>
        public RelayCommand ExecuteTaskWithNewDataCommand
        {
            get
            {
                return executeTaskWithNewDataCommand
                    ?? (executeTaskWithNewDataCommand = new RelayCommand(OnExecuteTaskWithNewDataCommand));
            }
        }

        /// <summary>
        /// First date of the time range.
        /// </summary>
        public DateTime FirstDate
        {
            get
            {
                return task.FirstDay;
            }

            set
            {
                if (task.FirstDay == value)
                {
                    return;
                }

                RaisePropertyChanging(FirstDatePropertyName);
                task.FirstDay = value;
                // Recomputes ranges between Changing and Changed, so listeners of Changed already
                // see the new summary and IsExecutable.
                SetExecutionSummary();
                RaisePropertyChanged(FirstDatePropertyName);
            }
        }

        /// <summary>
        /// Last date of the time range.
        /// </summary>
        public DateTime LastDate
        {
            get
            {
                return task.LastDay;
            }

            set
            {
                if (task.LastDay == value)
                {
                    return;
                }

                RaisePropertyChanging(LastDatePropertyName);
                task.LastDay = value;
                // Recomputes ranges between Changing and Changed, so listeners of Changed already
                // see the new summary and IsExecutable.
                SetExecutionSummary();
                RaisePropertyChanged(LastDatePropertyName);
            }
        }

        /// <summary>
        /// String presentation of <see cref="DisplayMode"/>.
        /// </summary>
        public string DisplayModeStr
        {
            get
            {
                if (DisplayMode == CalendarMode.Decade)
                {
                    return "Decade";
                }
                if (DisplayMode == CalendarMode.Year)
                {
                    return "Year";
                }
                // Any mode other than Decade and Year, including Month, maps to "Month".
                return "Month";
            }
        }

        /// <summary>
        /// Summary of the execution.
        /// </summary>
        public string ExecutionSummary
        {
            get
            {
                return executionSummary;
            }

            set
            {
                if (executionSummary == value)
                {
                    return;
                }

                RaisePropertyChanging(ExecutionSummaryPropertyName);
                executionSummary = value;
                RaisePropertyChanged(ExecutionSummaryPropertyName);
            }
        }

        /// <summary>
        /// Initial time range of the task.
        /// </summary>
        public string Range
        {
            get
            {
                return task.Groupierung;
            }
            // Intentionally empty; Range always reflects task.Groupierung.
            private set { }
        }

        /// <summary>
        /// Indicates whether selected dates are enough to execute the task or not.
        /// </summary>
        public bool IsExecutable
        {
            get
            {
                return isExecutable;
            }

            set
            {
                if (isExecutable == value)
                {
                    return;
                }

                RaisePropertyChanging(IsExecutablePropertyName);
                isExecutable = value;
                RaisePropertyChanged(IsExecutablePropertyName);
            }
        }

        #endregion Properties

        #region Private methods

        /// <summary>
        /// Sets relevant information about <see cref="task"/>.
        /// </summary>
        /// <param name="historicalTask">Task to be executed.</param>
        private void OnExecuteTaskWithNewData(ExecuteTaskWithNewData historicalTask)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnExecuteTaskWithNewData");
            SiAuto.Main.LogObject("historicalTask", historicalTask);

            //Reset DateRanges only when a new record is selected.
            Reset();
            // task is only assigned here. FirstDate, LastDate and Range dereference it, so they
            // must not be read before the first message arrives.
            task = historicalTask;

            #region set calendar's display mode

            // Groupierung must not be null or Equals throws. A value other than these four leaves
            // DisplayMode unchanged from the previous task.
            if (task.Groupierung.Equals("DayInHours")
                || task.Groupierung.Equals("WeekInDays"))
            {
                DisplayMode = CalendarMode.Month;
            }

            if (task.Groupierung.Equals("MonthInDays"))
            {
                DisplayMode = CalendarMode.Year;
            }

            if (task.Groupierung.Equals("YearInMonth"))
            {
                DisplayMode = CalendarMode.Decade;
            }

            #endregion set calendar's display mode

            SetExecutionSummary();

            // These three read straight from task, so swapping task raises nothing on its own.
            // They are raised here to refresh the bindings.
            RaisePropertyChanged(RangePropertyName);
            RaisePropertyChanged(FirstDatePropertyName);
            RaisePropertyChanged(LastDatePropertyName);

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnExecuteTaskWithNewData");
        }

        /// <summary>
        /// Handles Click event of <see cref="ExecuteTaskWithNewData"/> button.
        /// </summary>
        private void OnExecuteTaskWithNewDataCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnExecuteTaskWithNewDataCommand");

            //starting report generation in the not main thread.
            var result = ProgressDialogProvaldaNo.Execute(
                null,
                RcLocalization.ProgressDialog_Title_GenerateReport,
                string.Format(RcLocalization.ProgressDialog_ProgressMessage_GenerateReport, task.TaskName),
                (bw, we) =>
                {
                    //it will do the work and regularly checks for cancellation

                    SiAuto.Main.LogMessage(string.Format("{0} reports to be generated.", dateRanges.Count));
                    SiAuto.Main.LogObject("dateRanges", dateRanges);

                    var i = 0;
                    // With no ranges this is 100 / 0, which in double arithmetic is positive
                    // infinity rather than an exception. The loop then never runs, so the value is
                    // never used.
                    var progressStep = 100d / dateRanges.Count;

                    foreach (var dateRange in dateRanges)
                    {
                        SiAuto.Main.LogMessage(string.Format("Generating report {0} - iteration {1}/{2}.", task.TaskName, i, dateRanges.Count));
                        SiAuto.Main.LogObject("dateRange", dateRange);
                        var firstDayStr = dateRange.FirstDay.ToShortDateString() + " " + dateRange.FirstDay.ToLongTimeString();
                        var lastDayStr = dateRange.LastDay.ToShortDateString() + " " + dateRange.LastDay.ToLongTimeString();
                        // Example: with 4 ranges the steps report 0, 25, 50 and 75, then 100 after
                        // the loop.
                        var progressIndex = i * progressStep;

                        // True means the user cancelled; returning ends the work delegate before
                        // the next report is generated. "{0}" is left in the text as a
                        // placeholder, and only the count and dates are concatenated in.
                        if (ProgressDialogProvaldaNo.ReportWithCancellationCheck(
                            bw,
                            we,
                            (int)progressIndex,
                            "Step {0}/" + dateRanges.Count + " [" + firstDayStr + " - " + lastDayStr + "]",
                            i + 1))
                        {
                            SiAuto.Main.LogMessage(string.Format("Iteration {0} has been cancelled.", i));
                            return;
                        }

                        SiAuto.Main.LogMessage("Report [" + firstDayStr + " - " + lastDayStr + "] is being generated...");
                        // -1 marks a task without a session; then the task id and report type
                        // overload is used instead.
                        if (task.SessionId != -1)
                        {
                            ReportingService.GenerateReport(task.SessionId, dateRange.FirstDay, dateRange.LastDay);
                        }
                        else
                        {
                            ReportingService.GenerateReport(task.TaskId, task.ReportType, dateRange.FirstDay, dateRange.LastDay);
                        }
                        i++;
                    }//foreach (var dateRange in dateRanges)

                    // Picks up a cancel made during the last report before the finish message is
                    // shown.
                    ProgressDialogProvaldaNo.CheckForPendingCancellation(bw, we);
                    ProgressDialogProvaldaNo.ReportWithCancellationCheck(
                        bw,
                        we,
                        100,
                        RcLocalization.ProgressDialog_ProgressMessage_Finish,
                        i);

                    //Wait some time before close the dialog.
                    Thread.Sleep(500);//500 ms
                },
                new ProgressDialogSettings(true, true, false)
            );

            // Cancelled is tested first, so a cancelled run is never reported as failed or
            // finished.
            if (result.Cancelled)
            {
                //user has cancelled the work.
                SiAuto.Main.LogMessage("Work has been cancelled.");
            }
            else if (result.OperationFailed)
            {
                //show error message
                SiAuto.Main.LogError("Error", result.Error);
                MessageBox.Show(
                    result.Error.Message,
                    RcLocalization.ReportGeneration_Error_Caption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            else
            {
                //everything went right
                SiAuto.Main.LogMessage("Work has been finished successfully.");
                // Sent before the message box, which blocks until the user closes it.
                Messenger.Default.Send(new TaskSchedulerCloseArgs());
                MessageBox.Show(
                    RcLocalization.ReportGeneration_Finish_AllReports_Message_Text,
                    RcLocalization.ReportGeneration_Finish_Message_Caption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }//else 

            // A missing setting defaults to "true", which suppresses the reload. The value is
            // lower-cased, so any other value, for example "false" or "no", triggers it. This runs
            // after cancel, failure and success alike.
            var doNotLogHistory = Configurator.GetConfigItem("DoNotLogHistory", "true").ToLower();
            if (!doNotLogHistory.Equals("true"))
            {
                Messenger.Default.Send(new ReloadCallHistoryArgs());
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnExecuteTaskWithNewDataCommand");
        }

        /// <summary>
        /// Calculates <see cref="DateRange"/>s...
        /// </summary>
        private void SetExecutionSummary()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "SetExecutionSummary");
            SiAuto.Main.LogObject(FirstDatePropertyName, FirstDate);
            SiAuto.Main.LogObject(LastDatePropertyName, LastDate);

            if (FirstDate > LastDate)
            {
                SiAuto.Main.LogMessage("FirstDate is bigger than LastDate.");
                IsExecutable = false;
                ExecutionSummary = RcLocalization.HistoricalReports_NewCustomDates_ExecutionSummary_Error_LastDayBETFirstDay;
                SiAuto.Main.LeaveMethod(Level.Debug, this, "SetExecutionSummary");
                // Returns before dateRanges is cleared, so the list from the last valid pair stays
                // in place while IsExecutable is false.
                return;
            }

            IsExecutable = true;

            // Ranges are rebuilt from scratch on every valid date change.
            dateRanges.Clear();

            var span = LastDate.Subtract(FirstDate);
            // Days truncates, so 2 days 23 h counts as 2. With the +1 below, 1 Mar 00:00 to 3 Mar
            // 00:00 gives 3 daily reports.
            var spanDays = span.Days;

            var resStr = string.Empty;
            // Shared by all branches; only one branch can match Range, so each starts counting
            // from 0.
            var i = 0;
            var nextFirstDay = FirstDate;
            var nextLastDay = FirstDate;
            // Stays 0 when Range matches none of the four groupings; then no ranges are built and
            // the summary reports 0.
            var numOfReports = 0;

            if (Range.Equals("DayInHours"))
            {
                SiAuto.Main.LogMessage("DayInHours");
                //+1 because day is 24h long and end of day is 23:59:999 (disrespects milliseconds)
                spanDays++;
                numOfReports = spanDays;

                nextLastDay = FirstDate;
                // do-while always adds at least one range, even when the loop count is below one.
                do
                {
                    i++;
                    // Subtracting one tick (100 ns) ends each range just before the next one
                    // starts, so consecutive ranges meet without overlap. Example: 1 Mar 00:00
                    // gives 1 Mar 00:00 – 1 Mar 23:59:59.9999999.
                    dateRanges.Add(new DateRange(nextFirstDay, nextLastDay.AddDays(1).Subtract(new TimeSpan(1))));
                    nextFirstDay = nextLastDay.AddDays(1);
                    nextLastDay = nextFirstDay;
                }
                while (i < spanDays);
            }

            if (Range.Equals("WeekInDays"))
            {
                SiAuto.Main.LogMessage("WeekInDays");
                // Seven-day chunks are counted as spanDays / 7 + 1. Example: 1st to 14th is 13
                // whole days, giving 13 / 7 + 1 = 2 reports. A span under 7 days gives 1.
                var numOfWeeks = (spanDays / 7) + 1;
                numOfReports = numOfWeeks;

                nextLastDay = nextFirstDay.AddDays(6);
                // The last chunk is cut at LastDate so a week never runs past the chosen period.
                if (nextLastDay > LastDate)
                {
                    nextLastDay = LastDate;
                }

                do
                {
                    i++;
                    dateRanges.Add(new DateRange(nextFirstDay, nextLastDay.AddDays(1).Subtract(new TimeSpan(1))));
                    nextFirstDay = nextLastDay.AddDays(1);
                    nextLastDay = nextFirstDay.AddDays(6);
                    if (nextLastDay > LastDate)
                    {
                        nextLastDay = LastDate;
                    }
                }
                while (i < numOfWeeks);
            }

            if (Range.Equals("MonthInDays"))
            {
                SiAuto.Main.LogMessage("MonthInDays");
                //+1 because month is at least 28 days long and end of day is 23:59:999 (disrespects milliseconds)
                //lastDate is excluded, because it may be the last day of the month.
                var numOfMonths = ((LastDate.Year - FirstDate.Year) * 12) + (LastDate.Month - FirstDate.Month) + 1;
                numOfReports = numOfMonths;

                // AddMonths clamps to the shorter month's last day, so a 31st start shifts later
                // ranges. Example: 31 Jan 2023 gives 31 Jan–27 Feb, and the next range starts 28
                // Feb. Month ranges are not clipped to LastDate.
                nextLastDay = nextFirstDay.AddMonths(1).AddDays(-1);
                do
                {
                    i++;
                    dateRanges.Add(new DateRange(nextFirstDay, nextLastDay.AddDays(1).Subtract(new TimeSpan(1))));
                    nextFirstDay = nextLastDay.AddDays(1);
                    nextLastDay = nextFirstDay.AddMonths(1).AddDays(-1);
                }
                while (i < numOfMonths && nextFirstDay <= LastDate);
                numOfReports = i;
            }

            if (Range.Equals("YearInMonth"))
            {
                SiAuto.Main.LogMessage("YearInMonth");
                //+1 because end of day is 23:59:999 (disrespects milliseconds)
                //lastDate is excluded, because it may be the last day of the month.
                var numOfYears = LastDate.Year - FirstDate.Year + 1;
                numOfReports = numOfYears;

                nextLastDay = nextFirstDay.AddYears(1).AddDays(-1);
                do
                {
                    i++;
                    dateRanges.Add(new DateRange(nextFirstDay, nextLastDay.AddDays(1).Subtract(new TimeSpan(1))));
                    nextFirstDay = nextLastDay.AddDays(1);
                    nextLastDay = nextFirstDay.AddYears(1).AddDays(-1);
                }
                while (i < numOfYears && nextFirstDay <= LastDate);
                numOfReports = i;
            }

            for (var j = 0; j < dateRanges.Count; j++)
            {
                var dateRange = dateRanges[j];
                var index = j + 1;
                resStr += string.Format(
                    "{0}{1}) {2} {3} - {4} {5}{6}",
                    (index < 10) ? "0" : string.Empty,
                    index,
                    dateRange.FirstDay.ToShortDateString(),
                    dateRange.FirstDay.ToLongTimeString(),
                    dateRange.LastDay.ToShortDateString(),
                    dateRange.LastDay.ToLongTimeString(),
                    index == numOfReports ? "." : ".\n"
                    );
            }

            ExecutionSummary = string.Format(RcLocalization.HistoricalReports_NewCustomDates_ExecutionSummary, numOfReports, resStr);
            SiAuto.Main.LogString(ExecutionSummaryPropertyName, ExecutionSummary);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "SetExecutionSummary");
        }

        /// <summary>
        /// Resets properties.
        /// </summary>
        private void Reset()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Reset");
            ExecutionSummary = string.Empty;
            dateRanges.Clear();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "Reset");
        }

        #endregion Private methods
    }
}
