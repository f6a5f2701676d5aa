/*
 * Backs an editor for one report configuration. It loads the record and its type and position
 * lists from IReportConfigRepository, exposes each field for binding, and writes the fields back
 * through UpdateReportConfig. Other views edit lists that belong to the same report and broadcast
 * how many of their items are unsaved; the class keeps one count per list and, depending on the
 * selected report type, folds those counts into IsDirty and IsSavable. Saving updates the report's
 * own fields and then broadcasts a save message for each list with unsaved items, while cancelling
 * broadcasts a cancel message and reloads. Selection, refresh and culture changes arrive through
 * the MVVM Light default Messenger and lead to LoadData or Reset, which set fields through their
 * setters and clear the dirty flag last.
 */
namespace ReportingConfig.UI.ViewModels.UserControls
{
    using System;
    using System.Collections.ObjectModel;
    using System.Text.RegularExpressions;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;

    using Gurock.SmartInspect;

    using ReportingConfig.Business;
    using ReportingConfig.ModelsAndContracts.Contracts;
    using ReportingConfig.ModelsAndContracts.ModelsDto;
    using ReportingConfig.UI.MessengerArgs;
    using ReportingConfig.ModelsAndContracts.Properties;

    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// </summary>
    public class ReportDetailsViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// The <see cref="SelectedPosition" /> property's name.
        /// </summary>
        public const string SelectedPositionPropertyName = "SelectedPosition";

        /// <summary>
        /// Options for SelectedPosition. LoadPositions refills it and Reset empties it, but the
        /// readonly field is never replaced, so bindings to this instance stay attached.
        /// </summary>
        private readonly ObservableCollection<ReportPositionDto> reportPositions =
            new ObservableCollection<ReportPositionDto>();

        /// <summary>
        /// The <see cref="SelectedType" /> property's name.
        /// </summary>
        public const string SelectedTypePropertyName = "SelectedType";

        /// <summary>
        /// Options for SelectedType. LoadData refills it and Reset empties it; the instance itself
        /// never changes.
        /// </summary>
        private readonly ObservableCollection<ReportTypeDto> reportTypes = new ObservableCollection<ReportTypeDto>();

        /// <summary>
        /// The <see cref="ReportName" /> property's name.
        /// </summary>
        public const string ReportNamePropertyName = "ReportName";
        
        /// <summary>
        /// The <see cref="ConnectedInXSec" /> property's name.
        /// </summary>
        public const string ConnectedInXSecPropertyName = "ConnectedInXSec";

        /// <summary>
        /// The <see cref="CanceledInXSec" /> property's name.
        /// </summary>
        public const string CanceledInXSecPropertyName = "CanceledInXSec";

        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// Id of the report being edited. It is 0 until a positive id arrives in
        /// SelectedReportConfigChangedArgs, and while it is 0 or less IsDirty is false. Incoming
        /// dirty-count messages are matched against it.
        /// </summary>
        private int reportId;
        private ReportPositionDto selectedPosition;
        private ReportTypeDto selectedType;
        private string reportName;
        private int connectedInXSec;
        private int canceledInXSec;
        /// <summary>
        /// Covers only this view's own fields. Every setter sets it to true, and SetIsDirty(false)
        /// clears it after a load, a reset or a successful update.
        /// </summary>
        private bool isDirty;
        /// <summary>
        /// Counts of unsaved items that other views report for this report, one per list. Each
        /// handler replaces a count with the latest message value rather than adding to it. IsDirty
        /// reads only some counts depending on the report type, while OnSaveCommand checks all of
        /// them.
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
        /// Created lazily on first read of the matching property and then reused.
        /// </summary>
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;
        private RelayCommand updateCommand;

        /// <summary>
        /// The <see cref="SLAPercent" /> property's name.
        /// </summary>
        public const string SLAPercentPropertyName = "SLAPercent";

        private int slaPercent;
        /// <summary>
        /// The <see cref="SLASecond" /> property's name.
        /// </summary>
        public const string SLASecondPropertyName = "SLASecond";

        private int slaSecond;

        /// <summary>
        /// The <see cref="AllowSLAExceed" /> property's name.
        /// </summary>
        public const string AllowSLAExceedPropertyName = "AllowSLAExceed";

        private bool allowSLAExceed;

        /// <summary>
        /// The <see cref="ObfuscatedAgentNames" /> property's name.
        /// </summary>
        public const string ObfuscatedAgentNamesPropertyName = "ObfuscatedAgentNames";

        private bool obfuscatedAgentNames;
        /// <summary>
        /// Set from outside through the IsValid setter; this class does no validation of its own.
        /// </summary>
        private bool isValid;

        /// <summary>
        /// The <see cref="CustomQuery" /> property's name.
        /// </summary>
        public const string QueryPropertyName = "CustomQuery";

        /// <summary>
        /// Starts empty rather than null, so the equality check in the setter and the DTO built in
        /// OnUpdateCommand see an empty string before the first load.
        /// </summary>
        private string customQuery = string.Empty;

        #endregion

        /// <summary>
        /// Initializes a new instance of the ReportDetailsViewModel class.
        /// </summary>
        public ReportDetailsViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            // Each registration ties one message type to a handler on this instance, so a
            // broadcast from any sender reaches it. The dirty-count handlers filter by ReportId
            // themselves.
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

        private void OnCustomFiltersDirtyChanged(CustomFiltersDirtyChangedArgs customFiltersDirtyChangedArgs)
        {
            // A count sent for a different report id is dropped, so it cannot affect the report
            // shown here.
            if (customFiltersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyCustomFilters = customFiltersDirtyChangedArgs.NumOfDirtyCustomFilters;

                // IsDirty and IsSavable are computed, not stored, so they must be re-announced
                // whenever a count they read changes.
                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("IsSavable");
            }
        }

        private void OnSelectedReportChanging(SelectedReportChangingArgs obj)
        {
            // Clears the view before the new selection arrives, so no fields from the old report
            // stay visible while the next one loads.
            Reset();
        }

        /// <summary>
        /// Gets the ReportPositions property.
        /// </summary>
        public ObservableCollection<ReportPositionDto> ReportPositions
        {
            get { return reportPositions; }
        }

        /// <summary>
        /// Gets the SelectedPosition property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ReportPositionDto SelectedPosition
        {
            get { return selectedPosition; }
            set
            {
                // Compared by reference, so a new DTO instance with the same content still counts
                // as a change and marks the view dirty. For this reason LoadData and
                // OnCulturInfoChanged call SetIsDirty(false) after assigning positions.
                if (ReferenceEquals(selectedPosition, value))
                {
                    return;
                }

                RaisePropertyChanging(SelectedPositionPropertyName);
                selectedPosition = value;
                SetIsDirty(true);
                RaisePropertyChanged(SelectedPositionPropertyName);
            }
        }

        /// <summary>
        /// Gets the ReportTypes property.
        /// </summary>
        public ObservableCollection<ReportTypeDto> ReportTypes
        {
            get { return reportTypes; }
        }

        /// <summary>
        /// Gets the SelectedType property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ReportTypeDto SelectedType
        {
            get { return selectedType; }
            set
            {
                if (ReferenceEquals(selectedType, value))
                {
                    return;
                }

                RaisePropertyChanging(SelectedTypePropertyName);
                selectedType = value;
                SetIsDirty(true);
                RaisePropertyChanged(SelectedTypePropertyName);
            }
        }

        /// <summary>
        /// Gets the ReportName property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string ReportName
        {
            get { return reportName; }
            set
            {
                // The raw value is compared with the stored, already stripped name. Assigning a
                // name that contains a removed character therefore passes this check again and
                // marks the view dirty again.
                if (reportName == value)
                {
                    return;
                }

                RaisePropertyChanging(ReportNamePropertyName);
                // Removes backslash, slash, colon, asterisk, question mark, double quote, angle
                // brackets and vertical bar. For example, "Q1/Q2: Calls?" is stored as "Q1Q2
                // Calls". Regex.Replace throws ArgumentNullException for a null value.
                reportName = Regex.Replace(value, @"[\\/:*?""<>|]", "");
                SetIsDirty(true);
                RaisePropertyChanged(ReportNamePropertyName);
            }
        }

        /// <summary>
        /// Gets the SLAPercent property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int SLAPercent
        {
            get { return slaPercent; }
            set
            {
                // As in the other scalar setters, any real change sets isDirty, including one made
                // by LoadData or Reset. Those methods clear the flag when they finish.
                if (slaPercent == value)
                {
                    return;
                }

                RaisePropertyChanging(SLAPercentPropertyName);
                slaPercent = value;
                SetIsDirty(true);
                RaisePropertyChanged(SLAPercentPropertyName);
            }
        }

        /// <summary>
        /// Gets the ConnectedInXSec property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int ConnectedInXSec
        {
            get { return connectedInXSec; }
            set
            {
                if (connectedInXSec == value)
                {
                    return;
                }

                RaisePropertyChanging(ConnectedInXSecPropertyName);
                connectedInXSec = value;
                SetIsDirty(true);
                RaisePropertyChanged(ConnectedInXSecPropertyName);
            }
        }

        /// <summary>
        /// Gets the CanceledInXSec property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int CanceledInXSec
        {
            get { return canceledInXSec; }
            set
            {
                if (canceledInXSec == value)
                {
                    return;
                }

                RaisePropertyChanging(CanceledInXSecPropertyName);
                canceledInXSec = value;
                SetIsDirty(true);
                RaisePropertyChanged(CanceledInXSecPropertyName);
            }
        }

        /// <summary>
        /// Gets the SLASecond property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int SLASecond
        {
            get { return slaSecond; }
            set
            {
                if (slaSecond == value)
                {
                    return;
                }

                RaisePropertyChanging(SLASecondPropertyName);
                slaSecond = value;
                SetIsDirty(true);
                RaisePropertyChanged(SLASecondPropertyName);
            }
        }

        /// <summary>
        /// Gets the AllowSLAExceed property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool AllowSLAExceed
        {
            get { return allowSLAExceed; }
            set
            {
                if (allowSLAExceed == value)
                {
                    return;
                }

                RaisePropertyChanging(AllowSLAExceedPropertyName);
                allowSLAExceed = value;
                SetIsDirty(true);
                RaisePropertyChanged(AllowSLAExceedPropertyName);
            }
        }

        /// <summary>
        /// Gets the ObfuscatedAgentNames property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool ObfuscatedAgentNames
        {
            get { return obfuscatedAgentNames; }
            set
            {
                if (obfuscatedAgentNames == value)
                {
                    return;
                }

                RaisePropertyChanging(ObfuscatedAgentNamesPropertyName);
                obfuscatedAgentNames = value;
                SetIsDirty(true);
                RaisePropertyChanged(ObfuscatedAgentNamesPropertyName);
            }
        }

        /// <summary>
        /// Gets the IsDirty property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Before a report is selected, nothing counts as unsaved, whatever isDirty or the
                // counts hold.
                if (reportId <= 0)
                {
                    return false;
                }

                var queueDirty = false;

                // Only some lists count, depending on the report type. The type is matched by
                // substring, ignoring case, in the order Queue, Velvodex, Employee, Customer,
                // Retention, and the first match wins. A type name containing both "Queue" and
                // "Velvodex" therefore uses the Queue set. Dirty numbers count only for Velvodex types,
                // and dirty queues only for Queue types. A type that matches none of the
                // substrings depends on isDirty alone.
                if (SelectedType != null)
                {
                    // Example: with 3 dirty numbers and every other count at 0, a type containing
                    // "Queue" sums to 0 here and yields false, so isDirty alone decides.
                    if (SelectedType.Type.IndexOf("Queue", StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        queueDirty = (numOfDirtyQueues + numOfDirtyVelvodexGroups + numOfDirtyCallerFilters +
                                      numOfDirtyCustomFilters +
                                      numOfDirtyCategoryFilters +
                                      numOfDirtyProjectFilters) > 0;
                    }
                    else if (SelectedType.Type.IndexOf("Velvodex", StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        queueDirty = (numOfDirtyNumbers + numOfDirtyVelvodexGroups + numOfDirtyCallerFilters +
                                      numOfDirtyCategoryFilters +
                                      numOfDirtyProjectFilters) > 0;
                    }
                    else if (SelectedType.Type.IndexOf("Employee", StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        // Employee types ignore the queue, group, number and filter counts other
                        // than caller filters.
                        queueDirty = (numOfDirtyEmployees + numOfDirtyCallerFilters) > 0;
                    }
                    else if (SelectedType.Type.IndexOf("Customer", StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        queueDirty = numOfDirtyCallerFilters > 0;
                    }
                    else if (SelectedType.Type.IndexOf("Retention", StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        // Retention types look only at databases; dirty caller filters do not
                        // count for them.
                        queueDirty = numOfDirtyDatabases > 0;
                    }
                }

                // Example: isDirty false, SelectedType null and numOfDirtyQueues 2 give false,
                // because no list counts while no type is selected.
                return isDirty || queueDirty;
            }
        }


        /// <summary>
        /// Gets the IsSavable property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsSavable
        {
            // Neither part is stored here as a single value. The handlers and setters that change
            // either part raise IsSavable themselves.
            get { return IsDirty && IsValid; }
        }

        /// <summary>
        /// Gets SaveCommand.
        /// </summary>
        public RelayCommand SaveCommand
        {
            // No can-execute delegate is passed, so the command itself never disables.
            // OnSaveCommand checks the flags and counts on its own.
            get { return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand)); }
        }
       
        /// <summary>
        /// Gets CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommmand)); }
        }

        /// <summary>
        /// Gets UpdateCommand.
        /// </summary>
        public RelayCommand UpdateCommand
        {
            get { return updateCommand ?? (updateCommand = new RelayCommand(OnUpdateCommand)); }
        }

        /// <summary>
        /// Gets the IsValid property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
            set
            {
                // Raises its notifications on every assignment, even when the value is unchanged,
                // so IsSavable is re-announced each time.
                isValid = value;
                RaisePropertyChanged("IsValid");
                RaisePropertyChanged("IsSavable");
            }
        }

        /// <summary>
        /// Besides setting the own-fields flag, it re-announces IsDirty and IsSavable, which the
        /// list counts also feed into.
        /// </summary>
        private void SetIsDirty(bool dirty)
        {
            isDirty = dirty;

            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged("IsSavable");
        }

        /// <summary>
        /// Gets the CustomQuery property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string CustomQuery
        {
            get { return customQuery; }
            set
            {
                if (customQuery == value)
                {
                    return;
                }

                RaisePropertyChanging(QueryPropertyName);
                customQuery = value;
                SetIsDirty(true);
                RaisePropertyChanged(QueryPropertyName);
            }
        }

        private void OnSaveCommand()
        {
            // IsDirty is also true when only a list count is set, so the report's own fields are
            // written in that case too.
            if (IsDirty)
            {
                OnUpdateCommand();
            }

            // Each list with unsaved items gets its own save message carrying the report id,
            // whether or not the selected type counts that list in IsDirty. These messages go out
            // even if OnUpdateCommand failed, because it catches its own exception. The counts are
            // not reset here.
            if (numOfDirtyQueues > 0)
            {
                Messenger.Default.Send(new QueuesSaveArgs { Id = reportId });
            }

            if (numOfDirtyVelvodexGroups > 0)
            {
                Messenger.Default.Send(new VelvodexGroupsSaveArgs { Id = reportId });
            }

            if (numOfDirtyCategoryFilters > 0)
            {
                Messenger.Default.Send(new CategoryFiltersSaveArgs { Id = reportId });
            }

            if (numOfDirtyProjectFilters > 0)
            {
                Messenger.Default.Send(new ProjectFiltersSaveArgs { Id = reportId });
            }

            if (numOfDirtyCallerFilters > 0)
            {
                Messenger.Default.Send(new CallerFiltersSaveArgs { Id = reportId });
            }

            if (numOfDirtyCustomFilters > 0)
            {
                Messenger.Default.Send(new CustomFiltersSaveArgs { Id = reportId });
            }

            if (numOfDirtyNumbers > 0)
            {
                Messenger.Default.Send(new NumbersSaveArgs { Id = reportId });
            }

            if (numOfDirtyEmployees > 0)
            {
                Messenger.Default.Send(new EmployeesSaveArgs { Id = reportId });
            }

            if (numOfDirtyDatabases > 0)
            {
                Messenger.Default.Send(new DatabasesSaveArgs { Id = reportId });
            }
        }

        private void OnCancelCommmand()
        {
            // Nothing happens when IsDirty is false. Otherwise the list views get a cancel message
            // and the own fields are read back from the repository.
            if (IsDirty)
            {
                Messenger.Default.Send(new ReportConfigCancelChangesArgs { Id = reportId });
                // LoadData ends with SetIsDirty(false), which clears the own-fields flag. The list
                // counts change only when their handlers receive new messages.
                LoadData();
            }
        }

        private void OnUpdateCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:OnUpdateCommand");

            // SelectedType and SelectedPosition must both be set at this point. This object is
            // built outside the try block, so an exception while reading them is not handled
            // below.
            var reportConfig = new ReportConfigDto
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
                    ObfuscatedAgentNames = ObfuscatedAgentNames
                };

            try
            {
                // On success the update is broadcast and the own-fields flag is cleared. On an
                // exception the error is logged and shown in a message box, and isDirty stays true
                // so the save can be run again.
                reportConfigRepository.UpdateReportConfig(reportConfig);
                Messenger.Default.Send(new ReportConfigUpdatedArgs { Id = reportId });
                SetIsDirty(false);
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException(ex);
                System.Windows.MessageBox.Show(
                    ex.Message,
                    RcLocalization.MainWindow_UpdateReportConfig_Error_Caption, 
                    System.Windows.MessageBoxButton.OK, 
                    System.Windows.MessageBoxImage.Error);
            }
            finally
            {
                // Runs in finally so every EnterMethod log entry is paired with a LeaveMethod
                // entry, even after an exception.
                SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:OnUpdateCommand");
            }
        }

        private void OnCulturInfoChanged(CulturInfoChangedArgs culture)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:OnCulturInfoChanged");

            // Position labels are localized text, so they are rebuilt for the new culture. The
            // record is read again only to learn which position to select. If no record is found,
            // nothing changes.
            var reportConfig = reportConfigRepository.GetReportConfigById(reportId);
            if (reportConfig != null)
            {
                LoadPositions(reportConfig.ReportPosition_ID);
                // LoadPositions assigns a new SelectedPosition instance, and that assignment marks
                // the view dirty through the setter; this call clears the mark.
                SetIsDirty(false);
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:OnCulturInfoChanged");
        }

        private void OnRefreshDatabase(RefreshDatabaseArgs obj)
        {
            // Rebroadcasts the current selection so every subscriber reloads. This class receives
            // the message too and runs LoadData, or runs Reset when reportId is 0 or less.
            Messenger.Default.Send(new SelectedReportConfigChangedArgs { Id = reportId, Name = reportName });
        }

        private void OnCallerFiltersDirtyChanged(CallerFiltersDirtyChangedArgs callerFiltersDirtyChangedArgs)
        {
            if (callerFiltersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyCallerFilters = callerFiltersDirtyChangedArgs.NumOfDirtyCallerFilters;
                
                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("IsSavable");
            }
        }

        private void OnNumbersDirtyChanged(NumbersDirtyChangedArgs numbersDirtyChangedArgs)
        {
            if (numbersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyNumbers = numbersDirtyChangedArgs.NumOfDirtyNumbers;

                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("IsSavable");
            }
        }

        private void OnQueuesDirtyChanged(QueuesDirtyChangedArgs queuesDirtyChangedArgs)
        {
            if (queuesDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyQueues = queuesDirtyChangedArgs.NumOfDirtyQueues;

                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("IsSavable");
            }
        }

        private void OnProjectFiltersDirtyChanged(ProjectFiltersDirtyChangedArgs projectFiltersDirtyChangedArgs)
        {
            if (projectFiltersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyProjectFilters = projectFiltersDirtyChangedArgs.NumOfDirtyProjectFilters;

                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("IsSavable");
            }
        }

        private void OnCategoryFiltersDirtyChanged(CategoryFiltersDirtyChangedArgs categoryFiltersDirtyChangedArgs)
        {
            if (categoryFiltersDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyCategoryFilters = categoryFiltersDirtyChangedArgs.NumOfDirtyCategoryFilters;

                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("IsSavable");
            }
        }

        private void OnVelvodexGroupsDirtyChanged(VelvodexGroupsDirtyChangedArgs velvodexGroupDirtyChangedArgs)
        {
            if (velvodexGroupDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyVelvodexGroups = velvodexGroupDirtyChangedArgs.NumOfDirtyVelvodexGroups;

                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("IsSavable");
            }
        }

        private void OnEmployeesDirtyChanged(EmployeesDirtyChangedArgs employeesDirtyChangedArgs)
        {
            if (employeesDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyEmployees = employeesDirtyChangedArgs.NumOfDirtyEmployees;

                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("IsSavable");
            }
        }

        private void OnDatabasesDirtyChanged(DatabasesDirtyChangedArgs databasesDirtyChangedArgs)
        {
            if (databasesDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyDatabases = databasesDirtyChangedArgs.NumOfDirtyDatabases;

                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("IsSavable");
            }
        }

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // An id of 0 or less means no selection, so the fields are cleared. reportId is not
            // assigned on this path.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                Reset();
                return;
            }

            // reportId must be set before LoadData, which reads it, and the dirty-count handlers
            // compare against it from now on.
            reportId = selectedReportConfigChangedArgs.Id;
            LoadData();
        }

        private void Reset()
        {
            // Properties go through their setters so bound controls are notified. Each setter
            // marks the view dirty, so the flag is cleared at the end.
            ReportTypes.Clear();
            ReportName = string.Empty;
            ReportPositions.Clear();
            SelectedPosition = null;
            ConnectedInXSec = 0;
            CanceledInXSec = 0;
            SLAPercent = 0;
            SLASecond = 0;
            AllowSLAExceed = false;
            SelectedType = null;
            
            isDirty = false;

            // The direct assignment above does not notify bindings; SetIsDirty(false) also raises
            // IsDirty and IsSavable.
            SetIsDirty(false);
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:LoadData");

            // Assumes the repository returns a record for reportId. Its ReportType_ID is passed to
            // AllReportTypes and is also used to fetch SelectedType.
            var reportConfig = reportConfigRepository.GetReportConfigById(reportId);
            var types = reportConfigRepository.AllReportTypes(reportConfig.ReportType_ID);

            ReportTypes.Clear();
            foreach (var type in types)
            {
                ReportTypes.Add(type);
            }

            // The selected type is fetched as a separate object rather than picked out of
            // ReportTypes, so the reference check in the setter sees it as a change.
            SelectedType = reportConfigRepository.GetReportTypeById(reportConfig.ReportType_ID);
            SiAuto.Main.LogString(Level.Debug, "ReportConfig::ReportDetailsViewModel:Type", SelectedType.Type);

            ReportName = reportConfig.ReportName;
            SiAuto.Main.LogString(Level.Debug, "ReportConfig::ReportDetailsViewModel:ReportName", ReportName);

            CustomQuery = reportConfig.CustomQuery;
            SiAuto.Main.LogString(Level.Debug, "ReportConfig::ReportDetailsViewModel:CustomQuery", CustomQuery);

            // Must run before the log call below, which reads SelectedPosition.Position.
            LoadPositions(reportConfig.ReportPosition_ID);
            SiAuto.Main.LogString(Level.Debug, "ReportConfig::ReportDetailsViewModel:Position", SelectedPosition.Position);

            ConnectedInXSec = reportConfig.ConnectedInXSec;
            SiAuto.Main.LogInt(Level.Debug, "ReportConfig::ReportDetailsViewModel:ConnectedInXSec", ConnectedInXSec);

            CanceledInXSec = reportConfig.CanceledInXSec;
            SiAuto.Main.LogInt(Level.Debug, "ReportConfig::ReportDetailsViewModel:CanceledInXSec", CanceledInXSec);

            SLAPercent = reportConfig.SLAPercent;
            SiAuto.Main.LogInt(Level.Debug, "ReportConfig::ReportDetailsViewModel:SLAPercent", SLAPercent);

            SLASecond = reportConfig.SLASecond;
            SiAuto.Main.LogInt(Level.Debug, "ReportConfig::ReportDetailsViewModel:SLASecond", SLASecond);

            AllowSLAExceed = reportConfig.AllowSLAExceed;
            SiAuto.Main.LogBool(Level.Debug, "ReportConfig::ReportDetailsViewModel:AllowSLAExceed", AllowSLAExceed);

            ObfuscatedAgentNames = reportConfig.ObfuscatedAgentNames;
            SiAuto.Main.LogBool(Level.Debug, "ReportConfig::ReportDetailsViewModel:ObfuscatedAgentNames", ObfuscatedAgentNames);

            // Clears the dirty mark that the setters above set. A freshly loaded report then
            // counts as unsaved only if a list count that its type reads is above 0.
            SetIsDirty(false);

            SiAuto.Main.LogBool(Level.Debug, "ReportConfig::ReportDetailsViewModel:IsDirty", IsDirty);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:LoadData");
        }

        private void LoadPositions(int toSelectPositionId)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:LoadPositions");

            // Each position's stored text is replaced by its localized label. Only the exact,
            // case-sensitive value "Top" maps to the Top label; every other value, such as "top"
            // or "Bottom", maps to the Bottom label.
            var items = reportConfigRepository.AllReportPositions();
            ReportPositions.Clear();

            foreach (var item in items)
            {
                item.Position = item.Position.Equals("Top")
                                      ? RcLocalization.ReportSummaryPosition_Top
                                      : RcLocalization.ReportSummaryPosition_Bottom;
                ReportPositions.Add(item);
            }

            // The position to select is fetched separately by id, translated the same way, and
            // then assigned through the setter, which marks the view dirty.
            var position = reportConfigRepository.GetReportPositionById(toSelectPositionId);
            position.Position = position.Position.Equals("Top")
                                      ? RcLocalization.ReportSummaryPosition_Top
                                      : RcLocalization.ReportSummaryPosition_Bottom;
            SelectedPosition = position;


            SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfig::ReportDetailsViewModel:LoadPositions");
        }
    }
}
