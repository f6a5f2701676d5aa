/*
 * Holds the editable settings of one report configuration, loads them from the repository and
 * writes them back. It talks to the rest of the UI only through the default MVVM Light messenger.
 * It registers for selection, refresh, culture and per-list dirty-count messages, and it sends
 * update, save and cancel messages keyed by the current report id. Each property setter raises the
 * own-field dirty flag, while the list view models report their dirty counts by message. IsDirty
 * combines both, and IsSavable also requires IsValid.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using GalaSoft.MvvmLight.Messaging;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class ReportDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// These names are passed to RaisePropertyChanging and RaisePropertyChanged, so each must
        /// match its property's name exactly for bindings to refresh.
        /// </summary>
        public const string SelectedPositionPropertyName = "SelectedPosition";
        public const string SelectedTypePropertyName = "SelectedType";
        public const string ReportNamePropertyName = "ReportName";
        public const string ConnectedInXSecPropertyName = "ConnectedInXSec";
        public const string CanceledInXSecPropertyName = "CanceledInXSec";

        /// <summary>
        /// Used to read the configuration, its types and positions, and to write updates.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Id of the displayed report. It stays zero until a positive id arrives. Dirty-count
        /// messages carrying any other ReportId are ignored, and IsDirty returns false while it is
        /// zero or below.
        /// </summary>
        private int reportId;

        private readonly ObservableCollection<ReportPositionDto> reportPositions = new ObservableCollection<ReportPositionDto>();
        private ReportPositionDto selectedPosition;

        private readonly ObservableCollection<ReportTypeDto> reportTypes = new ObservableCollection<ReportTypeDto>();
        private ReportTypeDto selectedType;

        private string reportName;
        private int connectedInXSec;
        private int canceledInXSec;

        /// <summary>
        /// Own-field flag. Every setter sets it through SetIsDirty(true). LoadData, a successful
        /// update and Reset clear it.
        /// </summary>
        private bool isDirty;
        /// <summary>
        /// Each counter holds the latest count reported for its list, replacing the earlier value
        /// rather than adding to it. IsDirty reads them by report type, and OnSaveCommand uses them
        /// to choose which save messages to send. Only the dirty-changed handlers write them.
        /// </summary>
        private int numOfDirtyQueues;
        private int numOfDirtyNumbers;
        private int numOfDirtyVelvodexGroups;
        private int numOfDirtyEmployees;
        private int numOfDirtyDatabases;
        private int numOfDirtyCallerFilters;
        private int numOfDirtyCustomFilters;
        private int numOfDirtyCategoryFilters;
        private int numOfDirtyProjectFilters;

        /// <summary>
        /// Each registration uses this instance as recipient, so the handlers run for every message
        /// of that type sent by any sender.
        /// </summary>
        public ReportDetailsViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<QueuesDirtyChangedArgs>(this, OnQueuesDirtyChanged);
            Messenger.Default.Register<NumbersDirtyChangedArgs>(this, OnNumbersDirtyChanged);
            Messenger.Default.Register<VelvodexGroupsDirtyChangedArgs>(this, OnVelvodexGroupsDirtyChanged);
            Messenger.Default.Register<EmployeesDirtyChangedArgs>(this, OnEmployeesDirtyChanged);
            Messenger.Default.Register<DatabasesDirtyChangedArgs>(this, OnDatabasesDirtyChanged);
            Messenger.Default.Register<CallerFiltersDirtyChangedArgs>(this, OnCallerFiltersDirtyChanged);
            Messenger.Default.Register<CustomFiltersDirtyChangedArgs>(this, OnCustomFiltersDirtyChanged);
            Messenger.Default.Register<CategoryFiltersDirtyChangedArgs>(this, OnCategoryFiltersDirtyChanged);
            Messenger.Default.Register<ProjectFiltersDirtyChangedArgs>(this, OnProjectFiltersDirtyChanged);
            Messenger.Default.Register<RefreshDatabaseArgs>(this, OnRefreshDatabase);
            Messenger.Default.Register<CulturInfoChangedArgs>(this, OnCulturInfoChanged);
            Messenger.Default.Register<SelectedReportChangingArgs>(this, OnSelectedReportChanging);
        }

        /// <summary>
        /// The id check drops counts meant for another report. IsDirty and IsSavable are both
        /// computed from the counters, so both are raised after the store.
        /// </summary>
        private void OnCustomFiltersDirtyChanged(CustomFiltersDirtyChangedArgs customFiltersDirtyChangedArgs)
        {
            if (customFiltersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyCustomFilters = customFiltersDirtyChangedArgs.NumOfDirtyCustomFilters;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => IsSavable);
            }
        }

        /// <summary>
        /// Clears the shown values before another report is selected, so stale fields do not stay
        /// visible while the next one loads.
        /// </summary>
        private void OnSelectedReportChanging(SelectedReportChangingArgs obj)
        {
            Reset();
        }

        public ObservableCollection<ReportPositionDto> ReportPositions
        {
            get { return reportPositions; }
        }

        public ReportPositionDto SelectedPosition
        {
            get { return selectedPosition; }
            set
            {
                // The early return skips notifications and the dirty flag when the same value is
                // assigned again. Any real change marks the report dirty, including assignments
                // made while loading; LoadData clears that flag at its end.
                if (selectedPosition == value) return;
                RaisePropertyChanging(SelectedPositionPropertyName);
                selectedPosition = value;
                SetIsDirty(true);
                RaisePropertyChanged(SelectedPositionPropertyName);
            }
        }

        public ObservableCollection<ReportTypeDto> ReportTypes
        {
            get { return reportTypes; }
        }

        public ReportTypeDto SelectedType
        {
            get { return selectedType; }
            set
            {
                if (selectedType == value) return;
                RaisePropertyChanging(SelectedTypePropertyName);
                selectedType = value;
                SetIsDirty(true);
                RaisePropertyChanged(SelectedTypePropertyName);
            }
        }

        public string ReportName
        {
            get { return reportName; }
            set
            {
                // The comparison uses the raw value, but the stored value has the characters
                // stripped. For example, assigning "a/b" while "ab" is stored still raises
                // notifications and marks the report dirty.
                if (reportName == value) return;
                RaisePropertyChanging(ReportNamePropertyName);
                // Removes backslash, slash, colon, asterisk, question mark, double quote, angle
                // brackets and pipe. For example, "Q1/Q2: calls" becomes "Q1Q2 calls".
                // Regex.Replace throws ArgumentNullException for a null value that differs from
                // the stored one.
                reportName = Regex.Replace(value, @"[\\/:*?""<>|]", "");
                SetIsDirty(true);
                RaisePropertyChanged(ReportNamePropertyName);
            }
        }

        public int ConnectedInXSec
        {
            get { return connectedInXSec; }
            set
            {
                if (connectedInXSec == value) return;
                RaisePropertyChanging(ConnectedInXSecPropertyName);
                connectedInXSec = value;
                SetIsDirty(true);
                RaisePropertyChanged(ConnectedInXSecPropertyName);
            }
        }

        public int CanceledInXSec
        {
            get { return canceledInXSec; }
            set
            {
                if (canceledInXSec == value) return;
                RaisePropertyChanging(CanceledInXSecPropertyName);
                canceledInXSec = value;
                SetIsDirty(true);
                RaisePropertyChanged(CanceledInXSecPropertyName);
            }
        }

        public const string SLAPercentPropertyName = "SLAPercent";

        private int slaPercent;
        public int SLAPercent
        {
            get { return slaPercent; }
            set
            {
                if (slaPercent == value) return;
                RaisePropertyChanging(SLAPercentPropertyName);
                slaPercent = value;
                SetIsDirty(true);
                RaisePropertyChanged(SLAPercentPropertyName);
            }
        }

        public const string SLASecondPropertyName = "SLASecond";

        private int slaSecond;
        public int SLASecond
        {
            get { return slaSecond; }
            set
            {
                if (slaSecond == value) return;
                RaisePropertyChanging(SLASecondPropertyName);
                slaSecond = value;
                SetIsDirty(true);
                RaisePropertyChanged(SLASecondPropertyName);
            }
        }

        public const string AllowSLAExceedPropertyName = "AllowSLAExceed";

        private bool allowSLAExceed;
        public bool AllowSLAExceed
        {
            get { return allowSLAExceed; }
            set
            {
                if (allowSLAExceed == value) return;
                RaisePropertyChanging(AllowSLAExceedPropertyName);
                allowSLAExceed = value;
                SetIsDirty(true);
                RaisePropertyChanged(AllowSLAExceedPropertyName);
            }
        }

        public const string ObfuscatedAgentNamesPropertyName = "ObfuscatedAgentNames";

        private bool obfuscatedAgentNames;
        public bool ObfuscatedAgentNames
        {
            get { return obfuscatedAgentNames; }
            set
            {
                if (obfuscatedAgentNames == value) return;
                RaisePropertyChanging(ObfuscatedAgentNamesPropertyName);
                obfuscatedAgentNames = value;
                SetIsDirty(true);
                RaisePropertyChanged(ObfuscatedAgentNamesPropertyName);
            }
        }

        public bool IsDirty
        {
            get
            {
                // With no report loaded, nothing counts as dirty, even if a setter has run.
                if (reportId <= 0) return false;

                var dirtyParam = false;
                if (SelectedType != null)
                {
                    // The type is matched by case-insensitive substring, and the first match wins,
                    // so a type name containing both "Queue" and "Velvodex" takes the Queue branch.
                    // Each branch counts only the lists that type uses, so dirty counters for
                    // other lists are ignored. A type that matches none counts only the own-field
                    // flag.
                    if (SelectedType.Type.IndexOf("Queue", StringComparison.InvariantCultureIgnoreCase) > -1)
                        dirtyParam = numOfDirtyQueues + numOfDirtyVelvodexGroups + numOfDirtyCallerFilters + numOfDirtyCustomFilters + numOfDirtyCategoryFilters + numOfDirtyProjectFilters > 0;
                    else if (SelectedType.Type.IndexOf("Velvodex", StringComparison.InvariantCultureIgnoreCase) > -1)
                        dirtyParam = numOfDirtyNumbers + numOfDirtyVelvodexGroups + numOfDirtyCallerFilters + numOfDirtyCategoryFilters + numOfDirtyProjectFilters > 0;
                    else if (SelectedType.Type.IndexOf("Employee", StringComparison.InvariantCultureIgnoreCase) > -1)
                        dirtyParam = numOfDirtyEmployees + numOfDirtyCallerFilters > 0;
                    else if (SelectedType.Type.IndexOf("Customer", StringComparison.InvariantCultureIgnoreCase) > -1)
                        dirtyParam = numOfDirtyCallerFilters > 0;
                    else if (SelectedType.Type.IndexOf("Retention", StringComparison.InvariantCultureIgnoreCase) > -1)
                        dirtyParam = numOfDirtyDatabases > 0;
                }
                // Example: type "Queue summary", isDirty false, numOfDirtyEmployees 2 and the rest
                // 0 gives false, because the Queue branch does not read the employee counter.
                return isDirty || dirtyParam;
            }
        }

        public bool IsSavable
        {
            get
            {
                // The non-short-circuit & evaluates both getters. The result is true only when a
                // change exists and the inputs are valid.
                return IsDirty & IsValid;
            }
        }

        private bool isValid = false;
        public bool IsValid
        {
            get
            {
                return isValid;
            }
            // Raises IsValid and IsSavable on every assignment, even when the value is unchanged.
            set
            {
                isValid = value;
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => IsSavable);
            }
        }

        private bool noDelete = false;
        public bool NoDelete
        {
            get
            {
                return noDelete;
            }
            // Unlike the other settings, assigning this does not mark the report dirty. It is
            // loaded from the configuration and sent back on update.
            set
            {
                noDelete = value;
                RaisePropertyChanged(() => NoDelete);
                RaisePropertyChanged(() => NoDelete);
            }
        }


        /// <summary>
        /// The constant's text is "CustomQuery", which matches the property below rather than the
        /// constant's own name.
        /// </summary>
        public const string QueryPropertyName = "CustomQuery";

        private string customQuery = string.Empty;
        public string CustomQuery
        {
            get
            {
                return customQuery;
            }
            set
            {
                if (customQuery == value)
                    return;
                RaisePropertyChanging(QueryPropertyName);
                customQuery = value;
                SetIsDirty(true);
                RaisePropertyChanged(QueryPropertyName);
            }
        }

        private RelayCommand saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                // Created on first access and cached. No CanExecute delegate is given, so the
                // command is always executable.
                return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        private RelayCommand cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommmand));
            }
        }

        private RelayCommand updateCommand;
        public RelayCommand UpdateCommand
        {
            get
            {
                return updateCommand ?? (updateCommand = new RelayCommand(OnUpdateCommand));
            }
        }

        /// <summary>
        /// IsSavable depends on IsDirty, so both notifications are raised together.
        /// </summary>
        private void SetIsDirty(bool dirty)
        {
            isDirty = dirty;
            RaisePropertyChanged(() => IsDirty);
            RaisePropertyChanged(() => IsSavable);
        }
        /// <summary>
        /// IsDirty is also true when only list counters are dirty, so the own fields are written in
        /// that case as well. OnUpdateCommand catches its own exceptions, so the list save messages
        /// below still go out after a failed update.
        /// </summary>
        private void OnSaveCommand()
        {
            if (IsDirty)
            {
                OnUpdateCommand();
            }
            // A save message is sent for every list with a positive counter, whether or not the
            // selected report type reads that counter in IsDirty. Each message carries the report
            // id, so list view models can match it.
            if (numOfDirtyQueues > 0)
                Messenger.Default.Send(new QueuesSaveArgs() { Id = reportId });

            if (numOfDirtyVelvodexGroups > 0)
                Messenger.Default.Send(new VelvodexGroupsSaveArgs() { Id = reportId });

            if (numOfDirtyCategoryFilters > 0)
                Messenger.Default.Send(new CategoryFiltersSaveArgs() { Id = reportId });

            if (numOfDirtyProjectFilters > 0)
                Messenger.Default.Send(new ProjectFiltersSaveArgs() { Id = reportId });

            if (numOfDirtyCallerFilters > 0)
                Messenger.Default.Send(new CallerFiltersSaveArgs() { Id = reportId });

            if (numOfDirtyCustomFilters > 0)
                Messenger.Default.Send(new CustomFiltersSaveArgs() { Id = reportId });

            if (numOfDirtyNumbers > 0)
                Messenger.Default.Send(new NumbersSaveArgs() { Id = reportId });

            if (numOfDirtyEmployees > 0)
                Messenger.Default.Send(new EmployeesSaveArgs() { Id = reportId });

            if (numOfDirtyDatabases > 0)
                Messenger.Default.Send(new DatabasesSaveArgs() { Id = reportId });
        }
        /// <summary>
        /// Does nothing when the report is not dirty. Otherwise it tells the list view models to
        /// discard their changes, then reloads the own fields from the repository. LoadData ends by
        /// clearing the own-field flag.
        /// </summary>
        private void OnCancelCommmand()
        {
            if (IsDirty)
            {
                Messenger.Default.Send(new ReportConfigCancelChangesArgs() { Id = reportId });
                LoadData();
            }
        }

        private void OnUpdateCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:OnUpdateCommand");
            // SelectedType and SelectedPosition are dereferenced here, outside the try, so both
            // must be set. A null one throws out of this method without the error dialog.
            var updatedReportConfig = new ReportConfigDto()
                                      {
                                          ReportName = ReportName,
                                          CustomQuery = CustomQuery,
                                          ReportType_ID = SelectedType.ReportType_ID,
                                          ConnectedInXSec = ConnectedInXSec,
                                          CanceledInXSec = CanceledInXSec,
                                          SLAPercent = SLAPercent,
                                          SLASecond = SLASecond,
                                          AllowSLAExceed = AllowSLAExceed,
                                          ReportPosition_ID = SelectedPosition.ReportPosition_ID,
                                          ReportConfig_ID = reportId,
                                          NoDelete = NoDelete,
                                          ObfuscatedAgentNames = ObfuscatedAgentNames,
                                      };
            // On success, listeners receive ReportConfigUpdatedArgs and the dirty flag is cleared.
            // On failure, the exception is logged and shown with a localized caption, and the flag
            // stays set, so the user can retry. The finally block keeps the LeaveMethod log paired
            // with EnterMethod.
            try
            {
                reportConfigRepository.UpdateReportConfig(updatedReportConfig);
                Messenger.Default.Send(new ReportConfigUpdatedArgs() { Id = reportId });
                SetIsDirty(false);
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException(ex);
                MessageBox.Show(ex.Message, RcLocalization.MainWindow_UpdateReportConfig_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:OnUpdateCommand");
            }
        }

        /// <summary>
        /// Reloads positions so their localized Top and Bottom texts follow the new culture.
        /// Assigning SelectedPosition marks the report dirty, so the flag is cleared again. Nothing
        /// happens when the repository finds no configuration.
        /// </summary>
        private void OnCulturInfoChanged(CulturInfoChangedArgs culture)
        {
            var reportConfig = reportConfigRepository.GetReportConfigById(reportId);
            if (reportConfig != null)
            {
                LoadPositions(reportConfig.ReportPosition_ID);
                SetIsDirty(false);
            }
        }

        /// <summary>
        /// Re-sends the current selection to all recipients of this message type. That includes
        /// this instance's own OnSelectedReportConfigChanged, which reloads the data from the
        /// repository.
        /// </summary>
        private void OnRefreshDatabase(RefreshDatabaseArgs obj)
        {
            Messenger.Default.Send(new SelectedReportConfigChangedArgs()
            {
                Id = reportId,
                Name = reportName
            });
        }

        /// <summary>
        /// Same pattern as the custom-filter handler: it stores the count only for the current
        /// report, then refreshes the two computed flags.
        /// </summary>
        private void OnCallerFiltersDirtyChanged(CallerFiltersDirtyChangedArgs callerFiltersDirtyChangedArgs)
        {
            if (callerFiltersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyCallerFilters = callerFiltersDirtyChangedArgs.NumOfDirtyCallerFilters;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => IsSavable);
            }
        }

        private void OnNumbersDirtyChanged(NumbersDirtyChangedArgs numbersDirtyChangedArgs)
        {
            if (numbersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyNumbers = numbersDirtyChangedArgs.NumOfDirtyNumbers;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => IsSavable);
            }
        }

        private void OnQueuesDirtyChanged(QueuesDirtyChangedArgs queuesDirtyChangedArgs)
        {
            if (queuesDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyQueues = queuesDirtyChangedArgs.NumOfDirtyQueues;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => IsSavable);
            }
        }

        private void OnProjectFiltersDirtyChanged(ProjectFiltersDirtyChangedArgs projectFiltersDirtyChangedArgs)
        {
            if (projectFiltersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyProjectFilters = projectFiltersDirtyChangedArgs.NumOfDirtyProjectFilters;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => IsSavable);
            }
        }

        private void OnCategoryFiltersDirtyChanged(CategoryFiltersDirtyChangedArgs categoryFiltersDirtyChangedArgs)
        {
            if (categoryFiltersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyCategoryFilters = categoryFiltersDirtyChangedArgs.NumOfDirtyCategoryFilters;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => IsSavable);
            }
        }

        private void OnVelvodexGroupsDirtyChanged(VelvodexGroupsDirtyChangedArgs velvodexGroupDirtyChangedArgs)
        {
            if (velvodexGroupDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyVelvodexGroups = velvodexGroupDirtyChangedArgs.NumOfDirtyVelvodexGroups;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => IsSavable);
            } 
        }

        private void OnEmployeesDirtyChanged(EmployeesDirtyChangedArgs employeesDirtyChangedArgs)
        {
            if (employeesDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyEmployees = employeesDirtyChangedArgs.NumOfDirtyEmployees;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => IsSavable);
            }
        }

        private void OnDatabasesDirtyChanged(DatabasesDirtyChangedArgs databasesDirtyChangedArgs)
        {
            if (databasesDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyDatabases = databasesDirtyChangedArgs.NumOfDirtyDatabases;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => IsSavable);
            }
        }

        /// <summary>
        /// A non-positive id means nothing is selected, so the fields are cleared instead of
        /// loaded.
        /// </summary>
        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            if (selectedReportConfigChangedArgs.Id <= 0)
                Reset();
            else
            {
                reportId = selectedReportConfigChangedArgs.Id;
                LoadData();
            }
        }

        /// <summary>
        /// Each assignment goes through its setter, raising notifications and setting the dirty
        /// flag. The final SetIsDirty(false) clears the flag and notifies bindings once more.
        /// </summary>
        private void Reset()
        {
            ReportTypes.Clear();
            ReportName = string.Empty;
            ReportPositions.Clear();
            // The list is emptied first, then the selection is set to null, so no selection refers
            // to an item that is no longer listed.
            SelectedPosition = null;
            ConnectedInXSec = 0;
            CanceledInXSec = 0;
            SLAPercent = 0;
            SLASecond = 0;
            AllowSLAExceed = false;
            SelectedType = null;
            isDirty = false;
            SetIsDirty(false);

        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:LoadData");
            // Assumes the repository returns a configuration for reportId, because its fields are
            // read without a null check. AllReportTypes receives the configuration's own type id.
            var reportConfig = reportConfigRepository.GetReportConfigById(reportId);
            var reportTypes = reportConfigRepository.AllReportTypes(reportConfig.ReportType_ID);

            ReportTypes.Clear();
            foreach (var reportType in reportTypes)
                ReportTypes.Add(reportType);

            // Must be assigned before the next log line, which reads SelectedType.Type.
            SelectedType = reportConfigRepository.GetReportTypeById(reportConfig.ReportType_ID);
            SiAuto.Main.LogString(Level.Debug, "ReportConfig::ReportDetailsViewModel:Type", SelectedType.Type);
            ReportName = reportConfig.ReportName;
            CustomQuery = reportConfig.CustomQuery;
            LoadPositions(reportConfig.ReportPosition_ID);
            ConnectedInXSec = reportConfig.ConnectedInXSec;
            CanceledInXSec = reportConfig.CanceledInXSec;
            SLAPercent = reportConfig.SLAPercent;
            SLASecond = reportConfig.SLASecond;
            AllowSLAExceed = reportConfig.AllowSLAExceed;
            NoDelete = reportConfig.NoDelete;
            ObfuscatedAgentNames = reportConfig.ObfuscatedAgentNames;
            // Every assignment above marked the report dirty, so the flag is cleared only after
            // all fields are loaded.
            SetIsDirty(false);
            SiAuto.Main.LogObject(Level.Debug, "ReportConfig::ReportDetailsViewModel:Report config", reportConfig);
            SiAuto.Main.LogObject(Level.Debug, "ReportConfig::ReportDetailsViewModel:ReportDetailsViewModel", this);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:LoadData");
        }

        /// <summary>
        /// Replaces the position list and selects the position with the given id. The texts are
        /// rewritten in place on the returned objects.
        /// </summary>
        private void LoadPositions(int toSelectPositionId)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:LoadPositions");
            var positions = reportConfigRepository.AllReportPositions();
            ReportPositions.Clear();
            foreach (var position in positions)
            {
                // string.Equals is ordinal and case-sensitive, so only the exact text "Top" maps
                // to the localized top label. Any other value, such as "Bottom" or "top", gets the
                // localized bottom label.
                position.Position = position.Position.Equals("Top") ? RcLocalization.ReportSummaryPosition_Top : RcLocalization.ReportSummaryPosition_Bottom;
                ReportPositions.Add(position);
            }
            // The selected position is fetched separately and given the same text mapping, so its
            // label matches the list entries.
            var selpos = reportConfigRepository.GetReportPositionById(toSelectPositionId);
            selpos.Position = selpos.Position.Equals("Top") ? RcLocalization.ReportSummaryPosition_Top : RcLocalization.ReportSummaryPosition_Bottom;
            SelectedPosition = selpos;
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:LoadPositions");
        }
    }
}
