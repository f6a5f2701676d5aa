/*
 * Lets the user review and run a historical report task over custom dates. A task arrives through
 * the messenger. Its grouping picks a calendar display mode, and the span from FirstDate to
 * LastDate is split into day, week, month or year slices. Every date change rebuilds the slices
 * and the summary text. The execute command generates one report per slice on a cancellable
 * progress dialog and sends a close message on success. The date and Range properties read through
 * task, so a task must have been received before they are read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Windows.Controls;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.Properties;
using WpfComponentsvaldaNo.ProgressDialogPro;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.ViewModels.Windows
{
  public class TaskExecSettingViewModel : ViewModelBase
  {
    #region Property names

    public const string DisplayModePropertyName = "DisplayMode";
    public const string FirstDatePropertyName = "FirstDate";
    public const string LastDatePropertyName = "LastDate";
    public const string DisplayModeStrPropertyName = "DisplayModeStr";
    public const string ExecutionSummaryPropertyName = "ExecutionSummary";
    public const string RangePropertyName = "Range";
    public const string IsExecutablePropertyName = "IsExecutable";

    #endregion

    /// <summary>
    /// Immutable pair of slice bounds. SetExecutionSummary builds these and the execute command
    /// reads them.
    /// </summary>
    private class DateRange
    {
      public DateRange(DateTime firstDay, DateTime lastDay)
      {
        FirstDay = firstDay;
        LastDay = lastDay;
      }

      #region Public properties

      public DateTime FirstDay { get; private set; }
      public DateTime LastDay { get; private set; }

      #endregion
    }

    #region Private fields

    /// <summary>
    /// The task last received by message. The date properties read and write its FirstDay and
    /// LastDay, and Range reads its Groupierung. It is null until the first message arrives.
    /// </summary>
    private ExecuteTaskWithNewData task;
    private CalendarMode displayMode;
    private RelayCommand executeTaskWithNewDataCommand;
    private string executionSummary;
    /// <summary>
    /// Slices built by SetExecutionSummary, one report per entry. The list is cleared by Reset and
    /// at the start of each rebuild.
    /// </summary>
    private readonly List<DateRange> dateRanges = new List<DateRange>();
    /// <summary>
    /// Starts true. SetExecutionSummary sets it to false when the first date lies after the last
    /// one, and back to true otherwise.
    /// </summary>
    private bool isExecutable = true;

    #endregion

    public TaskExecSettingViewModel()
    {
      // The instance gets a task only when a sender broadcasts ExecuteTaskWithNewData.
      Messenger.Default.Register<ExecuteTaskWithNewData>(this, OnExecuteTaskWithNewData);
    }

    #region Public properties

    public CalendarMode DisplayMode
    {
      get { return displayMode; }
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

    public RelayCommand ExecuteTaskWithNewDataCommand
    {
      get { return executeTaskWithNewDataCommand ?? (executeTaskWithNewDataCommand = new RelayCommand(OnExecuteTaskWithNewDataCommand)); }
    }

    public DateTime FirstDate
    {
      get { return task.FirstDay; }
      set
      {
        if (task.FirstDay == value)
        {
          return;
        }

        RaisePropertyChanging(FirstDatePropertyName);
        task.FirstDay = value;
        // Slices and summary are rebuilt after the new value is written and before
        // PropertyChanged, so a handler of the date change already sees the new summary.
        SetExecutionSummary();
        RaisePropertyChanged(FirstDatePropertyName);
      }
    }

    public DateTime LastDate
    {
      get { return task.LastDay; }
      set
      {
        if (task.LastDay == value)
        {
          return;
        }

        RaisePropertyChanging(LastDatePropertyName);
        task.LastDay = value;
        SetExecutionSummary();
        RaisePropertyChanged(LastDatePropertyName);
      }
    }

    public String DisplayModeStr
    {
      get {
        // Decade and Year map to their names. Any other mode, Month included, gives "Month".
        if (DisplayMode == CalendarMode.Decade)
          return "Decade";
        if (DisplayMode == CalendarMode.Year)
          return "Year";
        else
          return "Month";
      }
    }

    public String ExecutionSummary
    {
      get { return executionSummary; }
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
    /// Returns the grouping name, which SetExecutionSummary compares with DayInHours, WeekInDays,
    /// MonthInDays and YearInMonth. The empty private setter stores nothing.
    /// </summary>
    public String Range
    {
      get { return task.Groupierung; } // Type of time range (DAY, WEEK, MONTH, YEAR)
      private set {}
    }

    public bool IsExecutable
    {
      get { return isExecutable; }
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
    #endregion

    private void OnExecuteTaskWithNewData(ExecuteTaskWithNewData historicalTask)
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "OnExecuteTaskWithNewData");
      SiAuto.Main.LogObject("historicalTask", historicalTask);
      // Runs before the task is replaced, clearing the old summary and slices.
      Reset();
      task = historicalTask;

      // A grouping outside these four names leaves DisplayMode as it was for the previous task.
      if (task.Groupierung.Equals("DayInHours") || task.Groupierung.Equals("WeekInDays"))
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

      // Range has no working setter, so bindings are refreshed by hand after the task is replaced.
      // The slices are built here for the received dates; the date setters rebuild them on change.
      RaisePropertyChanged(RangePropertyName);
      RaisePropertyChanged(FirstDatePropertyName);
      RaisePropertyChanged(LastDatePropertyName);
      SetExecutionSummary();
      SiAuto.Main.LeaveMethod(Level.Debug, this, "OnExecuteTaskWithNewData");
    }

    private void OnExecuteTaskWithNewDataCommand()
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "OnExecuteTaskWithNewDataCommand");
      const bool indeterminate = true;
      const bool allowCancel = true;

      var result = ProgressDialogProvaldaNo.Execute(null, RcLocalization.ProgressDialog_Title_GenerateReport, string.Format(RcLocalization.ProgressDialog_ProgressMessage_GenerateReport, task.TaskName), delegate(BackgroundWorker bw, DoWorkEventArgs we)
                                                                                                                                                                         {
                                                                                                                                                                           SiAuto.Main.LogMessage(String.Format("{0} reports to be generated.", dateRanges.Count));
                                                                                                                                                                           SiAuto.Main.LogObject("dateRanges", dateRanges);
                                                                                                                                                                           int i = 0;
                                                                                                                                                                           // Share of the bar per slice. 4 slices give 25, so
                                                                                                                                                                           // the steps report 0, 25, 50 and 75 before the final
                                                                                                                                                                           // 100. With no slices, this double division yields
                                                                                                                                                                           // infinity, but the loop never runs and the value is
                                                                                                                                                                           // never cast.
                                                                                                                                                                           double progressPiece = 100d/dateRanges.Count;
                                                                                                                                                                           foreach(DateRange dateRange in dateRanges)
                                                                                                                                                                           {
                                                                                                                                                                             SiAuto.Main.LogMessage(String.Format("Generating report {0} - iteration {1}/{2}.", task.TaskName, i, dateRanges.Count));
                                                                                                                                                                             SiAuto.Main.LogObject("dateRange", dateRange);
                                                                                                                                                                             string sFirstDate = dateRange.FirstDay.ToShortDateString() + " " + dateRange.FirstDay.ToLongTimeString();
                                                                                                                                                                             string sLastDate = dateRange.LastDay.ToShortDateString() + " " + dateRange.LastDay.ToLongTimeString();
                                                                                                                                                                             // Create progress bar moves
                                                                                                                                                                             double progressPiece_ = i * progressPiece;
                                                                                                                                                                             // The label shows the 1-based step, e.g. "Step 1/4
                                                                                                                                                                             // [...]" for i = 0. When cancellation is reported,
                                                                                                                                                                             // the delegate returns before generating that slice,
                                                                                                                                                                             // and slices already generated are not undone here.
                                                                                                                                                                             bool cancelled = ProgressDialogProvaldaNo.ReportWithCancellationCheck(bw, we, (int)progressPiece_, "Step {0}/" + dateRanges.Count + " [" + sFirstDate + " - " + sLastDate + "]", new object[] { i + 1 });
                                                                                                                                                                             if (cancelled)
                                                                                                                                                                             {
                                                                                                                                                                               SiAuto.Main.LogMessage(String.Format("Iteration {0} has been cancelled.", i));
                                                                                                                                                                               return;
                                                                                                                                                                             }

                                                                                                                                                                             // The generation process starts here
                                                                                                                                                                             SiAuto.Main.LogMessage("Report [" + sFirstDate + " - " + sLastDate + "] is being generated...");
                                                                                                                                                                             // A SessionId of -1 selects the overload keyed by
                                                                                                                                                                             // TaskId and ReportType. Any other value generates
                                                                                                                                                                             // the report by session.
                                                                                                                                                                             if (task.SessionId != -1)
                                                                                                                                                                             {
                                                                                                                                                                               ReportingService.GenerateReport(task.SessionId, dateRange.FirstDay, dateRange.LastDay);
                                                                                                                                                                             }
                                                                                                                                                                             else
                                                                                                                                                                             {
                                                                                                                                                                               ReportingService.GenerateReport(task.TaskId, task.ReportType, dateRange.FirstDay, dateRange.LastDay);
                                                                                                                                                                             }
                                                                                                                                                                             i++;
                                                                                                                                                                           }
                                                                                                                                                                           // Cancellation is checked once more after the loop,
                                                                                                                                                                           // before the final 100 percent report that carries
                                                                                                                                                                           // the number of slices generated.
                                                                                                                                                                           ProgressDialogProvaldaNo.CheckForPendingCancellation(bw, we);
                                                                                                                                                                           ProgressDialogProvaldaNo.ReportWithCancellationCheck(bw, we, 100, RcLocalization.ProgressDialog_ProgressMessage_Finish, new object[] { i });
                                                                                                                                                                           // Delays the end of the worker by 500 ms after the
                                                                                                                                                                           // finish message is reported.
                                                                                                                                                                           Thread.Sleep(500);
                                                                                                                                                                         }, new ProgressDialogSettings(allowCancel, indeterminate, false));

      // Only one of the three outcomes is handled. Only success sends TaskSchedulerCloseArgs and
      // shows the completion box.
      if (result.Cancelled)
      {
        SiAuto.Main.LogMessage("Work has been cancelled.");
      }
      else if (result.OperationFailed)
      {
        SiAuto.Main.LogError("Error",new object[]{result.Error});
        // The text of the box is the message of the error the dialog returned.
        MessageBox.Show(result.Error.Message, RcLocalization.ReportGeneration_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      else
      {
        SiAuto.Main.LogMessage("Work has been finished successfully.");
        Messenger.Default.Send(new TaskSchedulerCloseArgs());
        MessageBox.Show( RcLocalization.ReportGeneration_Finish_AllReports_Message_Text , RcLocalization.ReportGeneration_Finish_Message_Caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
      }

      // With the default "true", a missing key sends nothing. Any other value, lower-cased before
      // the comparison, reloads the call history after every run, whether it succeeded, failed or
      // was cancelled.
      if (!Configurator.Get("DoNotLogHistory", "true").ToLower().Equals("true"))
      {
        Messenger.Default.Send(new ReloadCallHistoryArgs());
      }
      SiAuto.Main.LeaveMethod(Level.Debug, this, "OnExecuteTaskWithNewDataCommand");
    }

    /// <summary>
    /// Checks the date order, rebuilds dateRanges for the task's grouping and writes a numbered
    /// list of the slices into ExecutionSummary. It is called on each date change and after a new
    /// task arrives.
    /// </summary>
    private void SetExecutionSummary()
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "SetExecutionSummary");
      SiAuto.Main.LogObject(FirstDatePropertyName, FirstDate);
      SiAuto.Main.LogObject(LastDatePropertyName, LastDate);
      DateTime startTime = FirstDate;
      DateTime endTime = LastDate;
      // An inverted range sets the error summary and returns without building slices.
      if (startTime > endTime)
      {
        SiAuto.Main.LogMessage("FirstDate is bigger than LastDate.");
        IsExecutable = false;
        ExecutionSummary = RcLocalization.HistoricalReports_NewCustomDates_ExecutionSummary_Error_LastDayBETFirstDay;
        SiAuto.Main.LeaveMethod(Level.Debug, this, "SetExecutionSummary");
        return;
      }
      IsExecutable = true;

      dateRanges.Clear();

      // Counts whole days only. 29.08 7:00 to 31.08 6:00 is 1 day 23 hours, so this gives 1.
      int numberOfDays = endTime.Subtract(startTime).Days;
      DateTime dtFirstDate = startTime;
      DateTime dtLastDate;
      int i = 0;
      int numberOfIterations = 0;
      //
      // Description for ranges.
      //
      if (Range.Equals("DayInHours"))
      {
        SiAuto.Main.LogMessage("DayInHours");
        // One slice per day, counting the start day. With 1 whole day this gives 2 slices: 29.08
        // 7:00 to 30.08 6:59:59, then 30.08 7:00 to 31.08 6:59:59.
        numberOfDays++;
        numberOfIterations = numberOfDays;
        dtLastDate = startTime;
        // from  29.08.2011 7:00:00 to 30.08.2011 6:59:59 is first day
        do
        {
          i++;
          // Each end is the next start minus one tick (100 ns), so slices touch without
          // overlapping. The same rule closes the slices in every branch.
          dateRanges.Add(new DateRange(dtFirstDate, dtLastDate.AddDays(1).Subtract(new TimeSpan(1))));
          dtFirstDate = dtLastDate.AddDays(1);
          dtLastDate = dtFirstDate; // to start again.
        } while (i < numberOfDays);
      }
      else if (Range.Equals("WeekInDays"))
      {
        SiAuto.Main.LogMessage("WeekInDays");
        // Example: 1 Mar 0:00 to 10 Mar 0:00 is 9 days, so 2 weeks. The slices are 1 Mar to 7 Mar
        // 23:59:59, then 8 Mar to 10 Mar 23:59:59.
        int weeks = (numberOfDays) / 7 + 1;
        numberOfIterations = weeks;
        dtLastDate = dtFirstDate.AddDays(6);
        // A week end past the end date is capped to it before one day minus a tick is added. A
        // span under 7 days therefore gives one slice ending a day after the end time, less a
        // tick.
        if (dtLastDate > endTime)
        {
          dtLastDate = endTime;
        }
        // from  29.08.2011 7:00:00 to 30.08.2011 6:59:59 is first day
        do
        {
          i++;
          dateRanges.Add(new DateRange(dtFirstDate, dtLastDate.AddDays(1).Subtract(new TimeSpan(1))));
          dtFirstDate = dtLastDate.AddDays(1);
          dtLastDate = dtFirstDate.AddDays(6); // to start again.
          if (dtLastDate > endTime)
          {
            dtLastDate = endTime;
          }
        } while (i < weeks);
      }
      else if (Range.Equals("MonthInDays"))
      {
        SiAuto.Main.LogMessage("MonthInDays");
        // Calendar months touched bound the slice count; no slice starts after the end date.
        // Slices start at the start date, so 15 Jan gives 15 Jan to 14 Feb, then 15 Feb onward.
        int months = (endTime.Year - startTime.Year) * 12 + (endTime.Month - startTime.Month) + 1;
        numberOfIterations = months;
        // The first slice ends the day before the same date next month. The last slice is not
        // capped at the end date: 15 Jan to 20 Feb gives 15 Jan to 14 Feb, then 15 Feb to 14 Mar.
        dtLastDate = dtFirstDate.AddMonths(1).AddDays(-1);
        do
        {
          i++;
          dateRanges.Add(new DateRange(dtFirstDate, dtLastDate.AddDays(1).Subtract(new TimeSpan(1))));
          dtFirstDate = dtLastDate.AddDays(1);
          dtLastDate = dtFirstDate.AddMonths(1).AddDays(-1); // to start again.
        } while (i < months && dtFirstDate <= endTime);
        // The count shown is the number of slices actually built. It can be below months: 15 Jan
        // to 10 Feb touches 2 months but yields only 15 Jan to 14 Feb.
        numberOfIterations = i;
      }
      else if (Range.Equals("YearInMonth"))
      {
        SiAuto.Main.LogMessage("YearInMonth");
        // Calendar years touched bound the slice count; full-length year slices start at the
        // start date, and no slice starts after the end date.
        int years = endTime.Year - startTime.Year + 1;
        numberOfIterations = years;
        dtLastDate = dtFirstDate.AddYears(1).AddDays(-1);
        do
        {
          i++;
          dateRanges.Add(new DateRange(dtFirstDate, dtLastDate.AddDays(1).Subtract(new TimeSpan(1))));
          dtFirstDate = dtLastDate.AddDays(1);
          dtLastDate = dtFirstDate.AddYears(1).AddDays(-1); // to start again.
        } while (i < years && dtFirstDate <= endTime);
        // Example: 1 Jul 2010 to 1 Mar 2011 touches 2 years but gives one slice, 1 Jul 2010 to 30
        // Jun 2011, because the next start is past the end.
        numberOfIterations = i;
      }

      // A Range matching none of the branches leaves no slices and a count of 0, so the summary
      // lists nothing.
      String sRanges = String.Empty;
      for(int j = 0; j < dateRanges.Count; j++)
      {
        DateRange range = dateRanges[j];
        int jInt = j + 1;
        // Numbers below 10 get a leading zero, e.g. "01) ". In every branch numberOfIterations
        // equals the slice count, so only the last entry ends with "." and all others end with
        // ".\n".
        sRanges = sRanges + String.Format("{0}{1}) {2} - {3}{4}", jInt < 10 ? "0" : String.Empty, jInt, String.Format("{0} {1}", range.FirstDay.ToShortDateString(), range.FirstDay.ToLongTimeString()), String.Format("{0} {1}", range.LastDay.ToShortDateString(), range.LastDay.ToLongTimeString()), jInt == numberOfIterations ? "." : ".\n");
      }
      
      // The localized format receives the slice count and the built list.
      ExecutionSummary = String.Format(RcLocalization.HistoricalReports_NewCustomDates_ExecutionSummary, numberOfIterations, sRanges);
      SiAuto.Main.LogString(ExecutionSummaryPropertyName, ExecutionSummary);
      SiAuto.Main.LeaveMethod(Level.Debug, this, "SetExecutionSummary");
    }

    /// <summary>
    /// Leaves IsExecutable and the task's dates untouched. The next SetExecutionSummary call
    /// rebuilds the slices.
    /// </summary>
    private void Reset()
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "Reset");
      ExecutionSummary = String.Empty;
      dateRanges.Clear();
      SiAuto.Main.LeaveMethod(Level.Debug, this, "Reset");
    }
  }
}
