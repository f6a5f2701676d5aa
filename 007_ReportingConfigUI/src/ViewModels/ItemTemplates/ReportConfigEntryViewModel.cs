/*
 * Holds one report configuration entry as a bindable view model. It exposes properties with change
 * notifications, plus edit, delete and save commands that talk to the rest of the UI through the
 * default MVVM Light messenger. It tracks unsaved changes by storing per-category counts of dirty
 * child items, which arrive as messages that carry a report id. The constructor registers seven
 * such handlers. Each handler ignores messages for other reports, stores the new count and
 * re-raises IsDirty, which sums the counts chosen by Type. ReportConfigId and Type must be set
 * before messages arrive and before IsDirty is read.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using System.Windows;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class ReportConfigEntryViewModel : ViewModelBase
    {
        // Data
        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Has no change notification. It filters every incoming dirty-count message and is the Id
        /// sent with edit, delete and save messages. Until it is set it stays 0, so messages
        /// carrying ReportId 0 would be taken as this entry's.
        /// </summary>
        public int ReportConfigId { get; set; }


        public const string ReportNamePropertyName = "ReportName";

        private string reportName;

        public bool ZeroConfig
        {
            get
            {
                return zeroConfig;
            }

            set
            {
                // Every setter in this class follows this pattern: an equal value returns early
                // with no notifications, otherwise Changing is raised before the assignment and
                // Changed after it.
                if (zeroConfig == value)
                {
                    return;
                }

                RaisePropertyChanging(ZeroConfigPropertyName);
                zeroConfig = value;
                RaisePropertyChanged(ZeroConfigPropertyName);
            }
        }
        public const string ZeroConfigPropertyName = "ZeroConfig";
        private bool zeroConfig;

        public bool NoDelete
        {
            get
            {
                return noDelete;
            }

            set
            {
                if (noDelete == value)
                {
                    return;
                }

                RaisePropertyChanging(NoDeletePropertyName);
                noDelete = value;
                RaisePropertyChanged(NoDeletePropertyName);
            }
        }
        public const string NoDeletePropertyName = "NoDelete";
        private bool noDelete;

        public string ReportName
        {
            get
            {
                return reportName;
            }

            set
            {
                if (reportName == value)
                {
                    return;
                }

                RaisePropertyChanging(ReportNamePropertyName);
                reportName = value;
                RaisePropertyChanged(ReportNamePropertyName);
            }
        }

        public const string CustomQueryPropertyName = "CustomQuery";

        /// <summary>
        /// Starts as an empty string rather than null, so the getter returns "" before any
        /// assignment.
        /// </summary>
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
                {
                    return;
                }

                RaisePropertyChanging(CustomQueryPropertyName);
                customQuery = value;
                RaisePropertyChanged(CustomQueryPropertyName);
            }
        }

        public const string ConnectedInXSecPropertyName = "ConnectedInXSec";

        private int connectedInXSec;

        public int ConnectedInXSec
        {
            get
            {
                return connectedInXSec;
            }

            set
            {
                if (connectedInXSec == value)
                {
                    return;
                }

                RaisePropertyChanging(ConnectedInXSecPropertyName);
                connectedInXSec = value;
                RaisePropertyChanged(ConnectedInXSecPropertyName);
            }
        }

        public const string CanceledInXSecPropertyName = "CanceledInXSec";

        private int canceledInXSec;

        public int CanceledInXSec
        {
            get
            {
                return canceledInXSec;
            }

            set
            {
                if (canceledInXSec == value)
                {
                    return;
                }

                RaisePropertyChanging(CanceledInXSecPropertyName);
                canceledInXSec = value;
                RaisePropertyChanged(CanceledInXSecPropertyName);
            }
        }

        public const string PositionPropertyName = "Position";

        private string position;

        public string Position
        {
            get
            {
                return position;
            }

            set
            {
                // The stored value is localized text, not the raw input, so this check compares
                // raw input with localized text. Assigning "Top" twice raises notifications both
                // times unless the localized top text is exactly "Top".
                if (position == value)
                {
                    return;
                }

                RaisePropertyChanging(PositionPropertyName);
                // Only the exact, case-sensitive string "Top" selects the localized top text;
                // anything else selects bottom. For example, "top" becomes the bottom text, and
                // assigning the localized top text back becomes bottom unless it equals "Top".
                // Once position holds text, value must not be null, since Equals is called on it.
                position = value.Equals("Top")
                    ? ModelsAndContracts.Properties.RcLocalization.ReportSummaryPosition_Top
                    : ModelsAndContracts.Properties.RcLocalization.ReportSummaryPosition_Bottom;
                RaisePropertyChanged(PositionPropertyName);
            }
        }

        public const string TypePropertyName = "Type";

        private string type;

        public string Type
        {
            // IsDirty searches this string for "Queue" or "Velvodex" to pick which dirty counts to
            // sum, so it must be non-null before IsDirty is read.
            get
            {
                return type;
            }

            set
            {
                if (type == value)
                {
                    return;
                }

                RaisePropertyChanging(TypePropertyName);
                type = value;
                RaisePropertyChanged(TypePropertyName);
            }
        }

        public const string TypeWithLocalizationPropertyName = "TypeWithLocalization";

        private string typeWithLocalization;

        /// <summary>
        /// A separate display string. Setting Type does not update it, and setting it does not
        /// update Type.
        /// </summary>
        public string TypeWithLocalization
        {
            get
            {
                return typeWithLocalization;
            }

            set
            {
                if (typeWithLocalization == value)
                {
                    return;
                }

                RaisePropertyChanging(TypeWithLocalizationPropertyName);
                typeWithLocalization = value;
                RaisePropertyChanged(TypeWithLocalizationPropertyName);
            }
        }

        /// <summary>
        /// Initializes a new instance of the ReportConfigEntryViewModel class.
        /// </summary>
        public ReportConfigEntryViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // Messenger.Default delivers each message type to every registered entry, not just
            // this one. That is why each handler compares ReportId with ReportConfigId before
            // acting.
            Messenger.Default.Register<QueuesDirtyChangedArgs>(this, OnQueuesDirtyChanged);
            Messenger.Default.Register<NumbersDirtyChangedArgs>(this, OnNumbersDirtyChanged);
            Messenger.Default.Register<VelvodexGroupsDirtyChangedArgs>(this, OnVelvodexGroupsDirtyChanged);
            Messenger.Default.Register<CallerFiltersDirtyChangedArgs>(this, OnCallerFiltersDirtyChanged);
            Messenger.Default.Register<CustomFiltersDirtyChangedArgs>(this, OnCustomFiltersDirtyChanged);
            Messenger.Default.Register<CategoryFiltersDirtyChangedArgs>(this, OnCategoryFiltersDirtyChanged);
            Messenger.Default.Register<ProjectFiltersDirtyChangedArgs>(this, OnProjectFiltersDirtyChanged);
        }

        private void OnCustomFiltersDirtyChanged(CustomFiltersDirtyChangedArgs customFiltersDirtyChangedArgs)
        {
            if (customFiltersDirtyChangedArgs.ReportId == ReportConfigId)
            {
                // The count is replaced, not added to: each message carries the current total for
                // its category.
                numOfDirtyCustomFilters = customFiltersDirtyChangedArgs.NumOfDirtyCustomFilters;
                // IsDirty has no backing field or setter, so raising its notification by name is
                // the only way bindings re-read it after a count changes.
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// Gets whether the report configuration has unsaved changes.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Type must not be null here. "Queue" is tested first, so a type containing both
                // "Queue" and "Velvodex" takes the queue branch. Any other type is never dirty.
                if (Type.IndexOf("Queue", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    // Example: a queue report with 2 dirty queues and all other counts 0 gives 2 >
                    // 0, so it is dirty. numOfDirtyNumbers is not in this sum, so dirty numbers
                    // alone leave a queue report clean.
                    return numOfDirtyQueues + numOfDirtyVelvodexGroups + numOfDirtyCallerFilters + numOfDirtyCustomFilters + numOfDirtyCategoryFilters + numOfDirtyProjectFilters > 0;
                }
                else if (Type.IndexOf("Velvodex", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    // Velvodex reports ignore dirty queues and custom filters, so those counts never
                    // make them dirty.
                    return numOfDirtyNumbers + numOfDirtyVelvodexGroups + numOfDirtyCallerFilters + numOfDirtyCategoryFilters + numOfDirtyProjectFilters > 0;
                }
                else
                    return false;
            }
        }

        #region Private Declarations
        /// <summary>
        /// One count per message category, each updated only by its handler and reset only by
        /// ClearChanges.
        /// </summary>
        int numOfDirtyQueues;
        int numOfDirtyNumbers;
        int numOfDirtyVelvodexGroups;
        int numOfDirtyCallerFilters;
        int numOfDirtyCustomFilters;
        int numOfDirtyCategoryFilters;
        int numOfDirtyProjectFilters;
        #endregion

        private RelayCommand editCommand;
        public RelayCommand EditCommand
        {
            get
            {
                // Built on first access and reused afterwards. No can-execute predicate is given,
                // so the command is always enabled.
                return editCommand == null ? editCommand = new RelayCommand(OnEditCommand) : editCommand;
            }
        }

        private RelayCommand deleteCommand;
        public RelayCommand DeleteCommand
        {
            get
            {
                return deleteCommand == null ? deleteCommand = new RelayCommand(OnDeleteCommand) : deleteCommand;
            }
        }

        private RelayCommand saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                return saveCommand == null ? saveCommand = new RelayCommand(OnSaveCommand) : saveCommand;
            }
        }

        private void OnEditCommand()
        {
            // Only broadcasts the id; this view model changes no state of its own on edit.
            Messenger.Default.Send(new ReportConfigEditArgs { Id = ReportConfigId });
        }


        private void OnDeleteCommand()
        {
            // The SmartInspect enter and leave traces bracket the method, and the leave trace is
            // written whether or not the user confirms.
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnDeleteCommand");

            // The localized confirmation text is formatted with ReportName. Only a Yes answer
            // proceeds; No or closing the box does nothing.
            if (System.Windows.MessageBox.Show(string.Format(ModelsAndContracts.Properties.RcLocalization.ReportConfig_DeleteMessage_Confirm_Text, ReportName), ModelsAndContracts.Properties.RcLocalization.ReportConfig_DeleteMessage_Confirm_Caption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // Counts are zeroed and IsDirty re-raised before the delete message goes out, so
                // receivers of that message see this entry as clean.
                ClearChanges();
                Messenger.Default.Send(new ReportConfigDeleteArgs { Id = ReportConfigId, ReportName = ReportName });
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDeleteCommand");
        }

        private void OnSaveCommand()
        {
            // Unsaved-change gating: with all counts 0, or a Type containing neither "Queue" nor
            // "Velvodex", no save message is sent.
            if (IsDirty)
            {
                Messenger.Default.Send(new ReportConfigSaveArgs { Id = ReportConfigId });
            }
        }

        #region OnDirtyChanged methods
        private void OnNumbersDirtyChanged(NumbersDirtyChangedArgs numbersDirtyChangedArgs)
        {
            // Same filter-store-notify steps as the other handlers. A dirty number count affects
            // IsDirty only for Velvodex-type reports.
            if (numbersDirtyChangedArgs.ReportId == ReportConfigId)
            {
                numOfDirtyNumbers = numbersDirtyChangedArgs.NumOfDirtyNumbers;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnQueuesDirtyChanged(QueuesDirtyChangedArgs queuesDirtyChangedArgs)
        {
            // The dirty queue count affects IsDirty only for types containing "Queue".
            if (queuesDirtyChangedArgs.ReportId == ReportConfigId)
            {
                numOfDirtyQueues = queuesDirtyChangedArgs.NumOfDirtyQueues;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnProjectFiltersDirtyChanged(
            ProjectFiltersDirtyChangedArgs projectFiltersDirtyChangedArgs)
        {
            // The project filter count is summed for both queue and Velvodex types.
            if (projectFiltersDirtyChangedArgs.ReportId == ReportConfigId)
            {
                numOfDirtyProjectFilters = projectFiltersDirtyChangedArgs.NumOfDirtyProjectFilters;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnCategoryFiltersDirtyChanged(
            CategoryFiltersDirtyChangedArgs categoryFiltersDirtyChangedArgs)
        {
            if (categoryFiltersDirtyChangedArgs.ReportId == ReportConfigId)
            {
                numOfDirtyCategoryFilters = categoryFiltersDirtyChangedArgs.NumOfDirtyCategoryFilters;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnVelvodexGroupsDirtyChanged(
            VelvodexGroupsDirtyChangedArgs velvodexGroupDirtyChangedArgs)
        {
            // The Velvodex group count is summed for both queue and Velvodex types.
            if (velvodexGroupDirtyChangedArgs.ReportId == ReportConfigId)
            {
                numOfDirtyVelvodexGroups = velvodexGroupDirtyChangedArgs.NumOfDirtyVelvodexGroups;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnCallerFiltersDirtyChanged(
            CallerFiltersDirtyChangedArgs callerFiltersDirtyChangedArgs)
        {
            // The caller filter count is summed for both queue and Velvodex types.
            if (callerFiltersDirtyChangedArgs.ReportId == ReportConfigId)
            {
                numOfDirtyCallerFilters = callerFiltersDirtyChangedArgs.NumOfDirtyCallerFilters;
                RaisePropertyChanged("IsDirty");
            }
        }


        #endregion
        /// <summary>
        /// Resets all seven counts and then raises IsDirty once, so bindings see a single change
        /// instead of one per count. Here it is called only from the delete path.
        /// </summary>
        private void ClearChanges()
        {
            numOfDirtyCallerFilters = 0;
            numOfDirtyCustomFilters = 0;
            numOfDirtyCategoryFilters = 0;
            numOfDirtyNumbers = 0;
            numOfDirtyProjectFilters = 0;
            numOfDirtyQueues = 0;
            numOfDirtyVelvodexGroups = 0;
            RaisePropertyChanged("IsDirty");
        }
    }
}
