/*
 * Keeps the caller filter list of the currently selected report and tracks which entries the user
 * has toggled since the last load or save. Messages drive the view model: a report selection loads
 * the list on a background worker, and each toggle message flips the entry's membership in a dirty
 * list. Save runs on a thread-pool task and assigns or deassigns each dirty filter according to
 * its current Selected flag. Cancel clears the dirty list and reloads. Every change to the dirty
 * list is broadcast as a dirty-count message tagged with the report id. The dirty list is locked
 * because Save walks it off the calling thread.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using System.Collections.ObjectModel;
using System.Linq;
using Gurock.SmartInspect;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.UserControls
{
  public class CallerFilterListViewModel : ViewModelBasevaldaNo
  {
    public const string ReportIdPropertyName = "ReportId";
    public const string SelectedCallerFilterPropertyName = "SelectedCallerFilter";
    public const string IsAllSelectedPropertyName = "IsAllSelected";
    private readonly IReportConfigRepository reportConfigRepository;
    private int reportId;
    private string reportName;
    private ObservableCollection<CallerFilterEntryViewModel> callerFilter = new ObservableCollection<CallerFilterEntryViewModel>();
    /// <summary>
    /// Entries whose selection differs from what was loaded or last saved. An entry is never listed
    /// twice, because a second toggle removes it instead of adding it again.
    /// </summary>
    private readonly List<CallerFilterEntryViewModel> dirtyCallerFilters = new List<CallerFilterEntryViewModel>();

    private CallerFilterEntryViewModel selectedCallerFilter;
    private RelayCommand saveCommand;
    private RelayCommand cancelCommand;
    private RelayCommand addCommand;

    /// <summary>
    /// Each handler is registered with this instance as the recipient on the default messenger, so
    /// one instance receives every matching broadcast.
    /// </summary>
    public CallerFilterListViewModel(IReportConfigRepository reportConfigRepository)
    {
      this.reportConfigRepository = reportConfigRepository;

      // register messenger
      Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
      Messenger.Default.Register<CallerFiltersSaveArgs>(this, OnCallerFiltersSave);
      Messenger.Default.Register<CallerFilterSelectedChangedArgs>(this, OnCallerFilterSelectedChanged);
      Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
      Messenger.Default.Register<NewCallerFilterAddedArgs>(this, OnNewCallerFilterAdded);
      Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
      Messenger.Default.Register<CallerFilterDeleteArgs>(this, OnCallerFilterDelete);
      Messenger.Default.Register<ReportConfigSaveArgs>(this, OnReportConfigSave);
    }

    public int ReportId
    {
      get
      {
        return reportId;
      }

      set
      {
        if (reportId == value)
        {
          return;
        }

        RaisePropertyChanging(ReportIdPropertyName);
        reportId = value;
        RaisePropertyChanged(ReportIdPropertyName);
      }
    }

    public ObservableCollection<CallerFilterEntryViewModel> CallerFilters
    {
      get
      {
        return callerFilter;
      }

      set
      {
        callerFilter = value;
        RaisePropertyChanged("CallerFilters");
      }
    }

    public CallerFilterEntryViewModel SelectedCallerFilter
    {
      get
      {
        return selectedCallerFilter;
      }

      set
      {
        if (ReferenceEquals(selectedCallerFilter, value))
        {
          return;
        }

        RaisePropertyChanging(SelectedCallerFilterPropertyName);
        selectedCallerFilter = value;
        RaisePropertyChanged(SelectedCallerFilterPropertyName);
      }
    }

    /// <summary>
    /// True as soon as one entry is in the dirty list. Save and cancel do nothing while this is
    /// false.
    /// </summary>
    public bool IsDirty
    {
      get { return dirtyCallerFilters.Any(); }
    }

    /// <summary>
    /// Tri-state summary for a select-all checkbox: true when every entry is selected, false when
    /// none is selected or the list is empty, and null when mixed. For example, three entries with
    /// two selected give null.
    /// </summary>
    public bool? IsAllSelected
    {
      get
      {
        if (CallerFilters.Any())
        {
          if (CallerFilters.All(sg => sg.Selected))
          {
            return true;
          }

          if (CallerFilters.All(sg => !sg.Selected))
          {
            return false;
          }

          return null;
        }

        return false;
      }

      // A null request is treated as false, so a mixed state clears every entry. Only entries
      // whose Selected differs from the target get SetSelected.
      set
      {
        RaisePropertyChanging(IsAllSelectedPropertyName);
        if (value == null)
        {
          value = false;
        }

        foreach (var recipientGroup in CallerFilters.Where(lf => lf.Selected != value))
        {
          bool val = (bool)value;
          recipientGroup.SetSelected(val);
        }
        RaisePropertyChanged(IsAllSelectedPropertyName);
      }
    }

    public RelayCommand SaveCommand
    {
      get
      {
        return this.saveCommand ?? (this.saveCommand = new RelayCommand(this.OnSaveCommand));
      }
    }

    public RelayCommand CancelCommand
    {
      get
      {
        return this.cancelCommand ?? (this.cancelCommand = new RelayCommand(this.OnCancelCommand));
      }
    }

    public RelayCommand AddCommand
    {
      get
      {
        return this.addCommand ?? (this.addCommand = new RelayCommand(this.OnAddCommand));
      }
    }

    /// <summary>
    /// Does nothing unless something is dirty. Work-started opens the progress dialog, and Save
    /// runs on a pool task. The continuation logs any fault and then raises work-ended, so the
    /// dialog closes whether or not Save failed.
    /// </summary>
    private void OnSaveCommand()
    {
      if (IsDirty)
      {
        RaiseWorkStartedEvent();
        ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
        ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveCallerFilter;
        // FromCurrentSynchronizationContext throws InvalidOperationException when the calling
        // thread has no synchronization context, so this must be called from the UI thread. The
        // continuation runs back on that thread.
        System.Threading.Tasks.Task.Factory.StartNew(Save).ContinueWith(t =>
        {
          if (t.IsFaulted)
          {
            SiAuto.Main.LogException(t.Exception);
          }
          SiAuto.Main.LogMessage("Closing Caller Filter Progressbar...");
          RaiseWorkEndedEvent();
        }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
      }
    }

    /// <summary>
    /// Each dirty entry is written by its current state: a filter loaded as selected and then
    /// unchecked is deassigned. If a repository call throws, the loop stops before ClearChanges and
    /// the dirty list is kept. The nested lock inside ClearChanges re-enters the same monitor, so
    /// it does not block.
    /// </summary>
    private void Save()
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "Save");
      if (IsDirty)
      {
        lock (dirtyCallerFilters)
        {
        foreach (var callerFilter in dirtyCallerFilters)
        {
          if (callerFilter.Selected)
          {
            reportConfigRepository.AssignCallerFilter(ReportId, callerFilter.CallerFilterId);
          }
          else
          {
            reportConfigRepository.DeassignCallerFilter(ReportId, callerFilter.CallerFilterId);
          }
        }

        ClearChanges();
        }
      }
      SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
    }

    /// <summary>
    /// Reloading restores every entry to its stored selection, because the toggles lived only in
    /// the entry view models.
    /// </summary>
    private void OnCancelCommand()
    {
      if (IsDirty)
      {

        ClearChanges();
        LoadData();
      }
    }

    private void OnAddCommand()
    {
      Messenger.Default.Send(new NewCallerFilterAddArgs());
    }

    /// <summary>
    /// Removes the entry from the view and from the repository. If it was dirty, the dirty count
    /// drops and is broadcast; otherwise only the tri-state summary is refreshed. An unknown id
    /// leaves the list unchanged but still reaches DeleteCallerFilter.
    /// </summary>
    private void OnCallerFilterDelete(CallerFilterDeleteArgs callerFilterDeleteArgs)
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "OnCallerFilterDelete");

      var callerFilter = CallerFilters.FirstOrDefault(lf => lf.CallerFilterId == callerFilterDeleteArgs.Id);
      CallerFilters.Remove(callerFilter);

      reportConfigRepository.DeleteCallerFilter(callerFilterDeleteArgs.Id);

      lock (dirtyCallerFilters)
      {
        if (dirtyCallerFilters.Remove(callerFilter))
        {
          TriggerChange();
        }
        else
        {
          RaisePropertyChanged(IsAllSelectedPropertyName);
        }
      }

      SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCallerFilterDelete");
    }

    /// <summary>
    /// Reacts only to the report this list currently shows.
    /// </summary>
    private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
    {
      if (ReportId == reportConfigCancelChangesArgs.Id)
      {
        OnCancelCommand();
      }
    }

    /// <summary>
    /// The new entry is appended with its stored Selected value and is not marked dirty.
    /// </summary>
    private void OnNewCallerFilterAdded(NewCallerFilterAddedArgs newCallerFilterAddedArgs)
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "OnNewCallerFilterAdded");
      var newCallerFilter = reportConfigRepository.GetCallerFilterById(newCallerFilterAddedArgs.Id);

      if (newCallerFilter != null)
      {
        CallerFilters.Add(new CallerFilterEntryViewModel
        {
          CallerFilterId = newCallerFilter.CallerFilter_ID,
          Number = newCallerFilter.Number,
          Selected = newCallerFilter.Selected
        });

        RaisePropertyChanged(IsAllSelectedPropertyName);
      }

      SiAuto.Main.LeaveMethod(Level.Debug, this, "OnNewCallerFilterAdded");
    }

    /// <summary>
    /// Drops pending toggles without reloading, so the entries keep the selections they show.
    /// </summary>
    private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
    {
      ClearChanges();
    }

    /// <summary>
    /// Toggle handling is a flip: the first toggle adds the entry and a second toggle removes it.
    /// For example, checking and then unchecking the same filter returns the count to 0. Ids that
    /// are not in the list are ignored.
    /// </summary>
    private void OnCallerFilterSelectedChanged(CallerFilterSelectedChangedArgs callerFilterSelectedChangedArgs)
    {
      var callerFilter = CallerFilters.FirstOrDefault(lf => lf.CallerFilterId == callerFilterSelectedChangedArgs.Id);
      if (callerFilter != null)
      {
        lock (dirtyCallerFilters)
        {
          if (!dirtyCallerFilters.Remove(callerFilter))
          {
            dirtyCallerFilters.Add(callerFilter);
          }
        }

        TriggerChange();
      }
    }

    private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
    {
      if (ReportId == reportConfigSaveArgs.Id)
      {
        OnSaveCommand();
      }
    }

    /// <summary>
    /// This save message and ReportConfigSave both lead to the same save, but only for the current
    /// report.
    /// </summary>
    private void OnCallerFiltersSave(CallerFiltersSaveArgs callerFiltersSaveArgs)
    {
      if (ReportId == callerFiltersSaveArgs.Id)
      {
        OnSaveCommand();
      }
    }

    /// <summary>
    /// An id of 0 or less means no report: the list and the changes are cleared. Any other id
    /// triggers an asynchronous reload.
    /// </summary>
    private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
    {
      ReportId = selectedReportConfigChangedArgs.Id;
      reportName = selectedReportConfigChangedArgs.Name;

      if (selectedReportConfigChangedArgs.Id <= 0)
      {
        CallerFilters.Clear();
        ClearChanges();
      }
      else
      {
        LoadData();
      }
    }

    /// <summary>
    /// The repository is read on a BackgroundWorker, and the list is rebuilt in the completed
    /// handler. For example, if report 5 is selected and then report 7 before 5 has finished
    /// loading, 5's result sees loadReportId 5 against ReportId 7 and is dropped.
    /// </summary>
    private void LoadData()
    {
      SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");
      var caller_filters = new BackgroundWorker();
      // ReportId is read when the worker is started, and results for a report that is no longer
      // selected are discarded.
      var loadReportId = ReportId;
      caller_filters.DoWork += (sender, args) => args.Result = reportConfigRepository.GetAllCallerFilters(loadReportId);
      caller_filters.RunWorkerCompleted += (sender, args) =>
      {
        if (loadReportId != ReportId)
        {
          return;
        }
        var callerFilters = (List<CallerFilterDto>)args.Result;
        // Replacing every entry means the previous entry objects, including any still in the dirty
        // list, are no longer shown.
        CallerFilters.Clear();
        foreach (var callerFilter in callerFilters)
        {
          CallerFilters.Add(new CallerFilterEntryViewModel()
          {
            CallerFilterId = callerFilter.CallerFilter_ID,
            Number = callerFilter.Number,
            Selected = callerFilter.Selected,
          });
        }
        RaisePropertyChanged(IsAllSelectedPropertyName);
      };
      caller_filters.RunWorkerAsync();
      SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
    }

    /// <summary>
    /// The clear happens under the lock. The broadcast after it reports a count of 0.
    /// </summary>
    private void ClearChanges()
    {
      lock (dirtyCallerFilters)
      {
        dirtyCallerFilters.Clear();
      }
      TriggerChange();
    }

    /// <summary>
    /// Refreshes IsDirty and the tri-state summary, and tells listeners how many filters of this
    /// report are pending.
    /// </summary>
    private void TriggerChange()
    {
      RaisePropertyChanged("IsDirty");
      RaisePropertyChanged(IsAllSelectedPropertyName);

      Messenger.Default.Send(new CallerFiltersDirtyChangedArgs
      {
        ReportId = ReportId,
        NumOfDirtyCallerFilters = dirtyCallerFilters.Count
      });
    }
  }
}
