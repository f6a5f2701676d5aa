/*
 * Maintains the list of report configurations shown in a WPF view: it loads them from the
 * repository in the background, filters them by type, wraps each in an entry view model and tracks
 * which one is selected. Traffic goes through the MVVM Light default messenger: commands and
 * selection changes send messages, and handlers registered in the constructor reload or patch the
 * list when configurations are added, updated or deleted or the database connection changes. Every
 * property change first passes through the RaisePropertyChanging override, so a dirty selected
 * entry gets a save-or-discard prompt before anything moves. Deletion runs on a task behind a
 * progress dialog and then reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Windows;
using AutoMapper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class ReportConfigListViewModel : WpfComponentsvaldaNo.ProgressDialog.ViewModelBasevaldaNo
    {
        /// <summary>
        /// The <see cref="SelectedReportConfig" /> property's name.
        /// </summary>
        public const string SelectedReportConfigPropertyName = "SelectedReportConfig";

        /// <summary>
        /// The <see cref="IncludeQueueReport" /> property's name.
        /// </summary>
        public const string IncludeQueueReportPropertyName = "IncludeQueueReport";

        /// <summary>
        /// The <see cref="IncludeVelvodexReport" /> property's name.
        /// </summary>
        public const string IncludeVelvodexReportPropertyName = "IncludeVelvodexReport";

        /// <summary>
        /// The <see cref="IncludeCustomReport" /> property's name.
        /// </summary>
        public const string IncludeCustomReportPropertyName = "IncludeCustomReport";

        /// <summary>
        /// Supplied by the constructor; used for loading, position lookups, refreshing an updated
        /// entry and deletion.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// Created once and afterwards only cleared and refilled, so the view's binding to
        /// ReportConfigs stays attached across reloads.
        /// </summary>
        private readonly ObservableCollection<ReportConfigEntryViewModel> reportConfigs = new ObservableCollection<ReportConfigEntryViewModel>();

        private ReportConfigEntryViewModel selectedReportConfig;
        /// <summary>
        /// All three type filters start on, so the first load shows every configuration type.
        /// </summary>
        private bool includeQueueReport = true;
        private bool includeVelvodexReport = true;
        private bool includeCustomReport = true;

        #region Template/Helper
        /// <summary>
        /// Commands are created lazily on first access and then reused, so the view always binds to
        /// the same instances.
        /// </summary>
        private RelayCommand addCommand;
        private RelayCommand filterCommand;
        private RelayCommand loadedCommand;
        private RelayCommand generateReportCommand;
        private RelayCommand historicalReportsCommand;
        #endregion // #region Template/Helper

        /// <summary>
        /// Registers the message handlers and keeps the repository; the list stays empty until a
        /// load is triggered by LoadedCommand, FilterCommand, a refresh, a connection change or an
        /// added configuration.
        /// </summary>
        public ReportConfigListViewModel(IReportConfigRepository reportConfigRepository)
        {
            AutoMapper.Mapper.CreateMap<ReportConfigDto, ReportConfigEntryViewModel>();
            Messenger.Default.Register<NewReportConfigAddedArgs>(this, OnNewReportConfigAdded);
            Messenger.Default.Register<ReportConfigUpdatedArgs>(this, OnReportConfigUpdated);
            Messenger.Default.Register<ReportConfigDeleteArgs>(this, OnReportConfigDeleteCommand);
            Messenger.Default.Register<DbConnectionChangedArgs>(this, OnDbConnectionChanged);
            Messenger.Default.Register<UIRefreshArgs>(this, RefreshUI);

            this.reportConfigRepository = reportConfigRepository;
        }

        /// <summary>
        /// A connection change reloads with id 0, which selects the first entry of the newly read
        /// list.
        /// </summary>
        private void OnDbConnectionChanged(DbConnectionChangedArgs args)
        {
            LoadData(0);
        }

        /// <summary>
        /// Inverted reading of the DoNotLogHistory setting: only a value other than "true"
        /// (compared case-insensitively) shows historical reports; a missing setting defaults to
        /// "true" and so hides them.
        /// </summary>
        public bool ShowHistoricalReports
        {
            get
            {
                var showReportId = Configurator.Get("DoNotLogHistory", "true");
                return showReportId.ToLower().Equals("true") ? false : true;
            }
        }

        /// <summary>
        /// A missing setting yields an empty string, which Boolean.Parse rejects; any value that is
        /// not a parsable boolean ends up as false.
        /// </summary>
        public bool ShowReportId
        {
            get
            {
                string showReportId = Configurator.Get("ShowReportId", "");
                try
                {
                    return Boolean.Parse(showReportId);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Exposes the live collection itself, so the view sees each Clear and Add made by
        /// LoadData.
        /// </summary>
        public ObservableCollection<ReportConfigEntryViewModel> ReportConfigs
        {
            get { return reportConfigs; }
        }

        /// <summary>
        /// Sets and gets the SelectedReportConfig property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ReportConfigEntryViewModel SelectedReportConfig
        {
            get
            {
                return selectedReportConfig;
            }

            // Assigning the same instance again does nothing, so no prompt or message is raised
            // for it.
            set
            {
                if (selectedReportConfig == value)
                {
                    return;
                }

                // Runs while selectedReportConfig still holds the old entry, so the override's
                // save-or-discard prompt applies to the entry being left.
                RaisePropertyChanging(SelectedReportConfigPropertyName);
                var reportConfigChangingArgs = new SelectedReportChangingArgs
                                             {
                                                 OldReport = selectedReportConfig,
                                                 NewReport = value
                                             };
                // Listeners receive both the old and the new entry before the field changes;
                // RaisePropertyChanged then announces the new one by id.
                Messenger.Default.Send(reportConfigChangingArgs);
                selectedReportConfig = value;
                RaisePropertyChanged(SelectedReportConfigPropertyName);
            }
        }

        /// <summary>
        /// Gets the AddCommand.
        /// </summary>
        public RelayCommand AddCommand
        {
            get
            {
                return addCommand ?? (addCommand = new RelayCommand(OnAddCommand));
            }
        }

        /// <summary>
        /// Sets and gets the IncludeQueueReport property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IncludeQueueReport
        {
            get
            {
                return includeQueueReport;
            }

            set
            {
                if (includeQueueReport == value)
                {
                    return;
                }

                RaisePropertyChanging(IncludeQueueReportPropertyName);
                includeQueueReport = value;
                RaisePropertyChanged(IncludeQueueReportPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the IncludeVelvodexReport property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IncludeVelvodexReport
        {
            get
            {
                return includeVelvodexReport;
            }

            set
            {
                if (includeVelvodexReport == value)
                {
                    return;
                }

                RaisePropertyChanging(IncludeVelvodexReportPropertyName);
                includeVelvodexReport = value;
                RaisePropertyChanged(IncludeVelvodexReportPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the IncludeCustomReport property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IncludeCustomReport
        {
            get
            {
                return includeCustomReport;
            }

            set
            {
                if (includeCustomReport == value)
                {
                    return;
                }

                RaisePropertyChanging(IncludeCustomReportPropertyName);
                includeCustomReport = value;
                RaisePropertyChanged(IncludeCustomReportPropertyName);
            }
        }

        /// <summary>
        /// Gets the FilterCommand.
        /// </summary>
        public RelayCommand FilterCommand
        {
            get
            {
                return filterCommand ?? (filterCommand = new RelayCommand(OnFilterCommand));
            }
        }

        /// <summary>
        /// Gets the LoadedCommand.
        /// </summary>
        public RelayCommand LoadedCommand
        {
            get
            {
                return loadedCommand ?? (loadedCommand = new RelayCommand(OnLoadedCommand));
            }
        }

        public RelayCommand GenerateReportCommand
        {
            get
            {
                return generateReportCommand ?? (generateReportCommand = new RelayCommand(OnGenerateReport));
            }
        }

        public RelayCommand HistoricalReportsCommand
        {
            get
            {
                return historicalReportsCommand ?? (historicalReportsCommand = new RelayCommand(OnHistoricalReports));
            }
        }

        /// <summary>
        /// Runs for every property of this view model, not just the selection: toggling a type
        /// filter while the selected entry is dirty also shows the prompt. Yes sends a save request
        /// and No a discard request for that entry's id; either way the base event is raised
        /// afterwards.
        /// </summary>
        public override void RaisePropertyChanging(string propertyName)
        {
            if (SelectedReportConfig != null && SelectedReportConfig.IsDirty)
            {
                if (MessageBox.Show(RcLocalization.ReportConfig_SaveChanges_Confirm_Text,
                                    RcLocalization.ReportConfig_SaveChanges_Confirm_Caption,
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    Messenger.Default.Send(new ReportConfigSaveArgs { Id = SelectedReportConfig.ReportConfigId });
                }
                else
                {
                    Messenger.Default.Send(new ReportConfigIgnoreChangesArgs { Id = SelectedReportConfig.ReportConfigId });
                }
            }

            base.RaisePropertyChanging(propertyName);
        }

        /// <summary>
        /// For a selection change, sends the new entry's id and name, or id -1 when the selection
        /// is cleared (for example after a load that finds no matching entry), before the normal
        /// PropertyChanged notification.
        /// </summary>
        public override void RaisePropertyChanged(string propertyName)
        {
            if (propertyName.Equals(SelectedReportConfigPropertyName))
            {
                IMessenger messenger = Messenger.Default;
                messenger.Send(SelectedReportConfig == null
                       ? new SelectedReportConfigChangedArgs { Id = -1 }
                       : new SelectedReportConfigChangedArgs { Id = SelectedReportConfig.ReportConfigId, Name = SelectedReportConfig.ReportName });
            }

            base.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Applies the current Include checkboxes by reloading; filtering only happens inside
        /// LoadData, so toggling a checkbox alone does not change the list.
        /// </summary>
        private void OnFilterCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportingConfig::ReportConfigListViewModel:OnFilterCommand");
            LoadData(0);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportingConfig::ReportConfigListViewModel:OnFilterCommand");
        }

        private void OnLoadedCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportingConfig::ReportConfigListViewModel:OnLoadedCommand");
            LoadData(0);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportingConfig::ReportConfigListViewModel:OnLoadedCommand");
        }

        private void RefreshUI(UIRefreshArgs uIRefreshArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportingConfig::ReportConfigListViewModel:RefreshUI");
            LoadData(0);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportingConfig::ReportConfigListViewModel:RefreshUI");
        }

        /// <summary>
        /// toSelectReportId picks the entry to select after loading, with 0 meaning the first
        /// entry. The repository read runs on a BackgroundWorker thread, while the list changes
        /// happen in RunWorkerCompleted on the synchronization context that started the worker, so
        /// this must be started from the UI thread for the ObservableCollection updates to be
        /// allowed.
        /// </summary>
        private void LoadData(int toSelectReportId)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportingConfig::ReportConfigListViewModel:LoadData");
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (sender, args) =>
                {
                    args.Result = reportConfigRepository.GetAllReportConfigs();
                };
            backgroundWorker.RunWorkerCompleted += (sender, args) =>
                {
                    // A result that is not a list of DTOs, including null, leaves the current list
                    // and selection untouched.
                    var reportConfigs = args.Result as List<ReportConfigDto>;
                    if (reportConfigs == null)
                    {
                        return;
                    }
                    SiAuto.Main.LogInt(Level.Debug, "ReportingConfig::ReportConfigListViewModel:LoadData:Result", reportConfigs.Count);

                    SiAuto.Main.LogBool(Level.Debug, "ReportingConfig::ReportConfigListViewModel:LoadData:IncludeQueueReport", IncludeQueueReport);
                    SiAuto.Main.LogBool(Level.Debug, "ReportingConfig::ReportConfigListViewModel:LoadData:IncludeVelvodexReport", IncludeVelvodexReport);
                    SiAuto.Main.LogBool(Level.Debug, "ReportingConfig::ReportConfigListViewModel:LoadData:IncludeCustomReport", IncludeCustomReport);
                    // Each disabled filter removes entries whose Type contains the given word,
                    // matched case-sensitively. Example: 10 configurations with 3 queue types and
                    // IncludeQueueReport off leave 7. Except also drops duplicate DTOs under their
                    // default equality.
                    if (!IncludeQueueReport)
                    {
                        reportConfigs = reportConfigs.Except(reportConfigs.Where(r => r.Type.Contains("Queue"))).ToList();
                        SiAuto.Main.LogInt(Level.Debug, "ReportingConfig::ReportConfigListViewModel:LoadData:Result", reportConfigs.Count);
                    }

                    if (!IncludeVelvodexReport)
                    {
                        reportConfigs = reportConfigs.Except(reportConfigs.Where(r => r.Type.Contains("Velvodex"))).ToList();
                        SiAuto.Main.LogInt(Level.Debug, "ReportingConfig::ReportConfigListViewModel:LoadData:Result", reportConfigs.Count);
                    }

                    if (!IncludeCustomReport)
                    {
                        reportConfigs = reportConfigs.Except(reportConfigs.Where(r => r.Type.Contains("Custom"))).ToList();
                        SiAuto.Main.LogInt(Level.Debug, "ReportingConfig::ReportConfigListViewModel:LoadData:Result", reportConfigs.Count);
                    }

                    // Builds a fresh entry per DTO; the position is fetched through the repository
                    // once per row, and this runs on the UI thread inside the completed handler.
                    var records = reportConfigs
                        .Select(reportConfig => new ReportConfigEntryViewModel(SimpleIoc.Default.GetInstance<IReportConfigRepository>())
                                                    {
                                                        ReportConfigId = reportConfig.ReportConfig_ID,
                                                        ReportName = reportConfig.ReportName,
                                                        ConnectedInXSec = reportConfig.ConnectedInXSec,
                                                        CanceledInXSec = reportConfig.CanceledInXSec,
                                                        Position = reportConfigRepository.GetReportPositionById(reportConfig.ReportPosition_ID).Position,
                                                        Type = reportConfig.Type,
                                                        TypeWithLocalization = reportConfig.TypeWithLocalization,
                                                        ZeroConfig = reportConfig.ZeroConfig
                                                    }).ToList();

                    // Clearing and re-adding keeps the same collection instance, raising one
                    // change notification per added row.
                    this.ReportConfigs.Clear();
                    foreach (var reportConfigViewModel in records)
                    {
                        SiAuto.Main.LogObject(Level.Debug, "ReportingConfig::ReportConfigListViewModel:LoadData:ReportConfigViewModel", reportConfigViewModel);
                        this.ReportConfigs.Add(reportConfigViewModel);
                    }

                    // Assigning through the setter means a dirty previously selected entry
                    // triggers the save prompt here too; an id not present in the filtered list
                    // leaves nothing selected and sends id -1.
                    SelectedReportConfig = toSelectReportId == 0
                                              ? this.ReportConfigs.FirstOrDefault()
                                              : this.ReportConfigs.FirstOrDefault(r => r.ReportConfigId == toSelectReportId);
                    SiAuto.Main.LogObject(Level.Debug, "ReportingConfig::ReportConfigListViewModel:LoadData:SelectedReportConfig", SelectedReportConfig);
                };
            backgroundWorker.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportingConfig::ReportConfigListViewModel:LoadData");
        }


        /// <summary>
        /// Shows the progress dialog, deletes on a thread-pool task and continues on the captured
        /// synchronization context, so this must be called on the UI thread. On success the list
        /// reloads and selects its first entry; on failure the first inner exception's message is
        /// shown and the list is left as it was.
        /// </summary>
        private void OnReportConfigDeleteCommand(ReportConfigDeleteArgs reportConfigDeleteArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReportConfigDeleteCommand");
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_DeleteReport;
            ProgressDialogVm.ProgressMessage = String.Format(RcLocalization.ProgressDialog_ProgressMessage_DeleteReport, reportConfigDeleteArgs.ReportName);
            System.Threading.Tasks.Task.Factory.StartNew(() =>
               {
                   OnReportConfigDelete(reportConfigDeleteArgs);
               })
            .ContinueWith(t =>
            {
                RaiseWorkEndedEvent();
                if (t.Exception == null)
                {
                    LoadData(0);
                }
                else
                {
                    MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.ProgressDialog_Title_DeleteReport, MessageBoxButton.OK,
                                                                  MessageBoxImage.Error);
                }
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReportConfigDeleteCommand");
        }

        /// <summary>
        /// Boolean.Parse throws if the DeletePermanently app setting is missing or not a boolean;
        /// that exception then reaches the task continuation and appears in the error message box.
        /// The parsed flag is passed as DeleteReport's second argument.
        /// </summary>
        private void OnReportConfigDelete(ReportConfigDeleteArgs reportConfigDeleteArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReportConfigDelete");
            var deleteMock = Boolean.Parse(ConfigurationManager.AppSettings["DeletePermanently"]);
            reportConfigRepository.DeleteReport(reportConfigDeleteArgs.Id, deleteMock);
            SiAuto.Main.LogMessage("Report config has been deleted successfully.");
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReportConfigDelete");
        }

        /// <summary>
        /// Patches the matching entry in place instead of reloading, so the selection and list
        /// order stay as they are; if the updated id is not in the current, possibly filtered,
        /// list, nothing changes.
        /// </summary>
        private void OnReportConfigUpdated(ReportConfigUpdatedArgs reportConfigUpdatedArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReportConfigUpdated");
            var theUpdatedReportConfig = reportConfigRepository.GetReportConfigById(reportConfigUpdatedArgs.Id);
            var reportConfigVm = ReportConfigs.FirstOrDefault(r => r.ReportConfigId == theUpdatedReportConfig.ReportConfig_ID);
            if (reportConfigVm != null)
            {
                reportConfigVm.ReportName = theUpdatedReportConfig.ReportName;
                reportConfigVm.Type = theUpdatedReportConfig.Type;
                reportConfigVm.ConnectedInXSec = theUpdatedReportConfig.ConnectedInXSec;
                reportConfigVm.CanceledInXSec = theUpdatedReportConfig.CanceledInXSec;
                reportConfigVm.Position = reportConfigRepository.GetReportPositionById(theUpdatedReportConfig.ReportPosition_ID).Position;
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReportConfigUpdated");
        }

        /// <summary>
        /// Reloads and selects the newly added configuration by its id; if a type filter hides it,
        /// the selection ends up cleared.
        /// </summary>
        private void OnNewReportConfigAdded(NewReportConfigAddedArgs newReportConfigAddedArgs)
        {
            LoadData(newReportConfigAddedArgs.Id);
        }

        /// <summary>
        /// Only announces the request; creating the configuration is left to the receiver of this
        /// message.
        /// </summary>
        private void OnAddCommand()
        {
            Messenger.Default.Send(new NewReportConfigAddArgs());
        }

        private void OnGenerateReport()
        {
            // With an empty list or no selection there is no report to schedule.
            if (SelectedReportConfig == null) return;
            // Passes the selected entry's id, name and type so the receiver needs no access to
            // this list.
            Messenger.Default.Send(new GenerateReportArgs
                                        {
                                            ReportId = SelectedReportConfig.ReportConfigId,
                                            Name = SelectedReportConfig.ReportName,
                                            Type = SelectedReportConfig.Type
                                        });
        }

        private void OnHistoricalReports()
        {
            // Like generating a report, this needs a selected entry.
            if (SelectedReportConfig == null) return;
            Messenger.Default.Send(new HistoricalReportsArgs
                                        {
                                            ReportId = SelectedReportConfig.ReportConfigId,
                                            Name = SelectedReportConfig.ReportName,
                                            Type = SelectedReportConfig.Type
                                        });
        }
    }
}
