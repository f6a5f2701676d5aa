/*
 * Lists report configurations and coordinates them through the MVVM Light messenger. It loads all
 * configurations from the repository on a background worker, rebuilds the observable list,
 * restores a selection by id and announces each selection change. Every reload path (load, filter,
 * refresh, connection change, delete) goes through LoadData. It passes 0 when no selection should
 * be kept, and the new id after an add. Before any property change is raised, a dirty selected
 * entry triggers a save-or-discard prompt whose answer is sent as a message. Deletion runs as a
 * task wrapped in work-started and work-ended events, and generate and history requests are
 * forwarded as messages for the selected entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows;
using AutoMapper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.Helpers;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;
using WpfComponentsvaldaNo.Utils;
using WpfComponentsvaldaNo.ValueConverters;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class ReportConfigListViewModel : ViewModelBasevaldaNo
    {
        /// <summary>
        /// Used on worker threads for loading the list and for deletes, and in the load completion
        /// handler for position lookups.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        #region Observable properties
        public const string SelectedReportConfigPropertyName = "SelectedReportConfig";

        /// <summary>
        /// A single instance for the view model's lifetime. Reloads clear and refill it in place
        /// rather than replacing it, so bindings keep following the same collection.
        /// </summary>
        private readonly ObservableCollection<ReportConfigEntryViewModel> reportConfigs = new ObservableCollection<ReportConfigEntryViewModel>();

        private ReportConfigEntryViewModel selectedReportConfig;

        public ReportConfigListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // Registers an AutoMapper map from the dto to the entry view model on each
            // construction; LoadData below copies the fields by hand.
            Mapper.CreateMap<ReportConfigDto, ReportConfigEntryViewModel>();

            // Each registration uses this instance as recipient, so the handlers stay tied to this
            // view model.
            Messenger.Default.Register<NewReportConfigAddedArgs>(this, OnNewReportConfigAdded);
            Messenger.Default.Register<ReportConfigUpdatedArgs>(this, OnReportConfigUpdated);
            Messenger.Default.Register<ReportConfigDeleteArgs>(this, OnReportConfigDeleteCommand);
            Messenger.Default.Register<DbConnectionChangedArgs>(this, OnDbConnectionChanged);
            Messenger.Default.Register<UIRefreshArgs>(this, RefreshUI);
        }

        private void OnDbConnectionChanged(DbConnectionChangedArgs args)
        {
            // A new connection reloads the list and clears the selection, since 0 is passed as the
            // id to select.
            LoadData(0);
        }
        
        /// <summary>
        /// True to show historical options for reports, false if the reports should not log or allowing to display historical data for a report
        /// </summary>
        public bool ShowHistoricalReports
        {
            get
            {
                // Inverted flag: only a value equal to "true" after lowercasing hides history. So
                // "True" returns false, while "false", "no" or anything else returns true.
                string setting = Configurator.GetConfigItem("DoNotLogHistory", "true").ToLower();
                if (setting.Equals("true"))
                    return false;
                return true;
            }
        }

        public bool ShowReportId
        {
            get
            {
                // Boolean.Parse accepts only true or false, case-insensitive and ignoring
                // surrounding whitespace. An empty or other value throws, and the catch turns it
                // into false.
                string setting = Configurator.GetConfigItem("ShowReportId", "");
                try
                {
                    return Boolean.Parse(setting);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public ObservableCollection<ReportConfigEntryViewModel> ReportConfigs
        {
            get { return reportConfigs; }
        }

        public ReportConfigEntryViewModel SelectedReportConfig
        {
            get
            {
                return selectedReportConfig;
            }

            set
            {
                // When value equals the current entry, nothing happens, so no prompt or message is
                // produced.
                if (selectedReportConfig == value) return;

                // Order matters. First the dirty-entry prompt in the RaisePropertyChanging
                // override runs. Then listeners receive the old and new entries while the field
                // still holds the old one. Only after that does the field change and the changed
                // message go out.
                RaisePropertyChanging(SelectedReportConfigPropertyName);
                Messenger.Default.Send(new SelectedReportChangingArgs
                {
                    OldReport = selectedReportConfig,
                    NewReport = value
                });
                selectedReportConfig = value;
                RaisePropertyChanged(SelectedReportConfigPropertyName);
            }
        }

        #region AddCommand
        private RelayCommand addCommand;

        public RelayCommand AddCommand
        {
            get
            {
                return addCommand ?? (addCommand = new RelayCommand(OnAddCommand));
            }
        }
        #endregion

        public const string IncludeQueueReportPropertyName = "IncludeQueueReport";
        /// <summary>
        /// The three include flags start as true. Each setter ignores unchanged values, and every
        /// change passes through the prompting RaisePropertyChanging override.
        /// </summary>
        private bool includeQueueReport = true;

        public bool IncludeQueueReport
        {
            get
            {
                return includeQueueReport;
            }

            set
            {
                if (includeQueueReport == value)
                    return;

                RaisePropertyChanging(IncludeQueueReportPropertyName);
                includeQueueReport = value;
                RaisePropertyChanged(IncludeQueueReportPropertyName);
            }
        }

        public const string IncludeVelvodexReportPropertyName = "IncludeVelvodexReport";
        private bool includeVelvodexReport = true;

        public bool IncludeVelvodexReport
        {
            get
            {
                return includeVelvodexReport;
            }

            set
            {
                if (includeVelvodexReport == value)
                    return;

                RaisePropertyChanging(IncludeVelvodexReportPropertyName);
                includeVelvodexReport = value;
                RaisePropertyChanged(IncludeVelvodexReportPropertyName);
            }
        }

        public const string IncludeCustomReportPropertyName = "IncludeCustomReport";
        private bool includeCustomReport = true;

        public bool IncludeCustomReport
        {
            get
            {
                return includeCustomReport;
            }

            set
            {
                if (includeCustomReport == value)
                    return;

                RaisePropertyChanging(IncludeCustomReportPropertyName);
                includeCustomReport = value;
                RaisePropertyChanged(IncludeCustomReportPropertyName);
            }
        }

        #region FilterCommand
        private RelayCommand filterCommand;

        public RelayCommand FilterCommand
        {
            get
            {
                // Filtering reloads the whole list from the repository and clears the selection.
                return filterCommand ?? (filterCommand = new RelayCommand(OnFilterCommand));
            }
        }
        #endregion

        #region LoadedCommad
        private RelayCommand loadedCommand;

        public RelayCommand LoadedCommand
        {
            get
            {
                return loadedCommand ?? (loadedCommand = new RelayCommand(OnLoadedCommand));
            }
        }
        #endregion

        #region GenerateReportCommand

        /// <summary>
        /// Gets the GenerateReportCommand.
        /// </summary>
        private RelayCommand generateReportCommand;
        public RelayCommand GenerateReportCommand
        {
            get
            {
                return generateReportCommand ?? (generateReportCommand = new RelayCommand(OnGenerateReport));
            }
        }
        #endregion

        #region HistoricalReportsCommand

        /// <summary>
        /// Gets the HistoricalReportsCommand.
        /// </summary>
        private RelayCommand historicalReportsCommand;
        public RelayCommand HistoricalReportsCommand
        {
            get
            {
                return historicalReportsCommand ?? (historicalReportsCommand = new RelayCommand(OnHistoricalReports));
            }
        }


        #endregion

        protected override void RaisePropertyChanging(string propertyName)
        {
            // Applies to every property raised through this class, not just the selection, so
            // toggling an include flag also prompts when the selected entry is dirty. Yes sends a
            // save message and No sends an ignore-changes message, both carrying the entry id.
            // Either way, the property change itself still goes ahead.
            if (SelectedReportConfig != null && SelectedReportConfig.IsDirty)
            {
                var messageBoxResult = MessageBox.Show(RcLocalization.ReportConfig_SaveChanges_Confirm_Text,
                                                       RcLocalization.ReportConfig_SaveChanges_Confirm_Caption,
                                                       MessageBoxButton.YesNo, MessageBoxImage.Warning);
                
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    Messenger.Default.Send(new ReportConfigSaveArgs
                    {                        
                        Id = SelectedReportConfig.ReportConfigId
                    });                    
                }
                else
                {
                    Messenger.Default.Send(new ReportConfigIgnoreChangesArgs
                    {                        
                        Id = SelectedReportConfig.ReportConfigId
                    });
                }
            }

            base.RaisePropertyChanging(propertyName);
        }

        protected override void RaisePropertyChanged(string propertyName)
        {
            // A null selection is reported as Id -1 with no name; otherwise the id and name of the
            // new entry are sent.
            if (propertyName.Equals(SelectedReportConfigPropertyName))
            {
                Messenger.Default.Send(SelectedReportConfig == null
                                           ? new SelectedReportConfigChangedArgs { Id = -1 }
                                           : new SelectedReportConfigChangedArgs { Id = SelectedReportConfig.ReportConfigId, Name = SelectedReportConfig.ReportName });
            }

            base.RaisePropertyChanged(propertyName);
        }

        private void OnFilterCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportConfigListViewModel:OnFilterCommand");
            LoadData(0);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportConfigListViewModel:OnFilterCommand");
        }

        private void OnLoadedCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportConfigListViewModel:OnLoadedCommand");
            LoadData(0);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportConfigListViewModel:OnLoadedCommand");
        }
        
        private void RefreshUI(UIRefreshArgs uIRefreshArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportConfigListViewModel:RefreshUI");
            LoadData(0);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportConfigListViewModel:RefreshUI");
        }
                
        /// <summary>
        /// toSelectReportId picks the entry to select after the reload. Passing 0 clears the
        /// selection unless some entry has id 0.
        /// </summary>
        private void LoadData(int toSelectReportId)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportConfigListViewModel:LoadData");
            var backgroundWorker = new BackgroundWorker();

            backgroundWorker.DoWork += (sender, args) =>
            {
                // Runs on a worker thread. Only the repository call happens here; all collection
                // changes wait for the completed handler.
                args.Result = reportConfigRepository.GetAllReportConfigs();
            };

            backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                
                // Runs on the thread whose synchronization context was current at RunWorkerAsync,
                // so when started from the UI thread the collection is changed there. If
                // GetAllReportConfigs threw, reading args.Result below rethrows that error.
                reportConfigs.Clear();

                foreach (var reportConfig in (IEnumerable<ReportConfigDto>)args.Result)
                {
                    // Each entry gets its repository from the SimpleIoc container. Its Position
                    // needs one extra repository lookup per configuration, made on this thread.
                    ReportConfigEntryViewModel entryViewModel =
                        new ReportConfigEntryViewModel(SimpleIoc.Default.GetInstance<IReportConfigRepository>())
                            {
                                ReportConfigId = reportConfig.ReportConfig_ID,
                                ReportName = reportConfig.ReportName,
                                ConnectedInXSec = reportConfig.ConnectedInXSec,
                                CanceledInXSec = reportConfig.CanceledInXSec,
                                Position = reportConfigRepository.GetReportPositionById(reportConfig.ReportPosition_ID).Position,
                                Type = reportConfig.Type,
                                TypeWithLocalization = reportConfig.TypeWithLocalization,                       
                                NoDelete = reportConfig.NoDelete,
                                ZeroConfig = reportConfig.ZeroConfig,
                            };

                    reportConfigs.Add(entryViewModel);
                }

                bool wasSelected = false;
                // There is no break, so if several entries share the id, the last one ends up
                // selected. Each assignment goes through the setter, so a dirty previous selection
                // prompts here. Example: after an add reporting id 42, the entry with
                // ReportConfigId 42 becomes selected.
                foreach (var report in reportConfigs)
                {
                    if (report.ReportConfigId == toSelectReportId)
                    {
                        SelectedReportConfig = report;
                        wasSelected = true;
                    }
                }

                if (!wasSelected)
                    SelectedReportConfig = null;

                // A trailing entry with id -1 and an empty name is appended after the selection is
                // resolved, so the loop above never chooses it. If it is selected later, the
                // changed message carries Id -1 with an empty name.
                ReportConfigs.Add(new ReportConfigEntryViewModel { ReportConfigId = -1, ReportName = "" });

                SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportChangedActions:SendMessages");
                // Both settings are re-read from configuration on every load and broadcast after
                // the list is rebuilt.
                Messenger.Default.Send(new UpdateReportTitleArgs { ShowReportId = ShowReportId });
                Messenger.Default.Send(new ShowHistoricalReportsForReportArgs { Show = ShowHistoricalReports });
                SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportChangedActions:SendMessages");
            };

            backgroundWorker.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportConfigListViewModel:LoadData");
        }

        private void OnReportConfigDeleteCommand(ReportConfigDeleteArgs reportConfigDeleteArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReportConfigDeleteCommand");
            // The work-started event is raised before the task, and the matching work-ended event
            // in the continuation, which runs whether the delete succeeded or failed.
            RaiseWorkStartedEvent();

            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_DeleteReport;
            ProgressDialogVm.ProgressMessage = string.Format(
                RcLocalization.ProgressDialog_ProgressMessage_DeleteReport,
                reportConfigDeleteArgs.ReportName);

            // The delete runs as a thread-pool task. The continuation is scheduled on the
            // synchronization context captured here, so it runs on the UI thread when this handler
            // is called from there.
            Task
                .Factory
                .StartNew(() => OnReportConfigDelete(reportConfigDeleteArgs))
                .ContinueWith(t =>
                {
                    RaiseWorkEndedEvent();

                    // Success reloads with no selection, since the deleted entry is gone. On
                    // failure the list is left as it is and the first inner exception's message is
                    // shown; this also covers a missing or non-boolean DeletePermanently setting.
                    if (t.Exception == null)
                    {
                        LoadData(0);
                    }
                    else
                    {
                        MessageBox.Show(t.Exception.InnerException.Message,
                                        RcLocalization.ProgressDialog_Title_DeleteReport,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReportConfigDeleteCommand");
        }

        private void OnReportConfigDelete(ReportConfigDeleteArgs reportConfigDeleteArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReportConfigDelete");
            // Boolean.Parse throws when the DeletePermanently app setting is missing or is neither
            // true nor false, and then the repository is not called.
            bool deletePermanent = Boolean.Parse(ConfigurationManager.AppSettings["DeletePermanently"]);
            reportConfigRepository.DeleteReport(reportConfigDeleteArgs.Id, deletePermanent);
            SiAuto.Main.LogMessage("Report config has been deleted successfully.");
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReportConfigDelete");
        }

        private void OnNewReportConfigAdded(NewReportConfigAddedArgs newReportConfigAddedArgs)
        {
            // Reloads and selects the added configuration by its id.
            LoadData(newReportConfigAddedArgs.Id);
        }

        private void OnAddCommand()
        {
            // Only asks for a new configuration. Once one is added, the NewReportConfigAddedArgs
            // handler above reloads and selects it.
            Messenger.Default.Send(new NewReportConfigAddArgs());
        }

        private void OnGenerateReport()
        {
            // Does nothing without a selection; otherwise it sends the id, name and type of the
            // selected entry.
            if (SelectedReportConfig == null) return;
            Messenger.Default.Send(new GenerateReportArgs
            {
                ReportId = SelectedReportConfig.ReportConfigId,
                Name = SelectedReportConfig.ReportName,
                Type = SelectedReportConfig.Type
            });
        }

        private void OnHistoricalReports()
        {
            // Same guard and payload as generate, but sent as a historical reports request.
            if (SelectedReportConfig == null) return;
            Messenger.Default.Send(new HistoricalReportsArgs
            {
                ReportId = SelectedReportConfig.ReportConfigId,
                Name = SelectedReportConfig.ReportName,
                Type = SelectedReportConfig.Type
            });
        }

        #endregion
    }
}
