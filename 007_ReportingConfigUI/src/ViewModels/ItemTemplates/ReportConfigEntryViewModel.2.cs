/*
 * View model for one report configuration in the report list, showing name, type, summary
 * position, custom query and two timing values. It tracks per-category counts of unsaved changes
 * that arrive as messages for queues, numbers, Velvodex groups and caller, custom, category and
 * project filters. Each handler accepts only messages whose ReportId matches ReportConfigId,
 * stores the count and announces IsDirty, which combines the counts according to Type. Edit, save
 * and delete commands send messages keyed by ReportConfigId; delete first asks for confirmation
 * and zeroes the counts. IsDeletable combines a configuration setting, the execution mode and the
 * repository's task list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class ReportConfigEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only by IsDeletable, to look up the tasks attached to this report.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Every incoming dirty message is matched against this id, and the edit, save and delete
        /// messages carry it. Messages handled before it is set are compared against 0.
        /// </summary>
        public int ReportConfigId { get; set; }

        public const string ReportNamePropertyName = "ReportName";
        private string reportName;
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

        public const string ConnectedInXSecPropertyName = "ConnectedInXSec";
        private int connectedInXSec;
        /// <summary>
        /// ConnectedInXSec and CanceledInXSec only store a value and raise change notifications;
        /// nothing else in this class reads them.
        /// </summary>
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
                if (position == value)
                {
                    return;
                }

                RaisePropertyChanging(PositionPropertyName);
                // Only the exact, case-sensitive string "Top" maps to the localized Top text;
                // every other value becomes the localized Bottom text. The equality check above
                // compares the raw input with the stored localized text. So assigning "Top" twice
                // raises notifications both times unless the localized text is itself "Top". A
                // null value throws here once the field is non-null.
                position = value.Equals("Top") ? RcLocalization.ReportSummaryPosition_Top : RcLocalization.ReportSummaryPosition_Bottom;
                RaisePropertyChanged(PositionPropertyName);
            }
        }

        public const string CustomQueryPropertyName = "CustomQuery";
        /// <summary>
        /// Starts as an empty string rather than null, unlike the other string fields.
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

        public const string TypePropertyName = "Type";
        private string type;
        /// <summary>
        /// IsDirty calls IndexOf on Type and so throws while Type is null. OnSaveCommand reads
        /// IsDirty, so Type must be set before a save runs.
        /// </summary>
        public string Type
        {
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
        /// Stored independently of Type; nothing here keeps the two consistent.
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
        /// These seven fields hold the latest count per category as reported by the matching
        /// message. Each handler overwrites its count rather than adding to it, and ClearChanges
        /// zeroes all seven.
        /// </summary>
        int numOfDirtyQueues;
        int numOfDirtyNumbers;
        int numOfDirtyVelvodexGroups;
        int numOfDirtyCallerFilters;
        int numOfDirtyCustomFilters;
        int numOfDirtyCategoryFilters;
        int numOfDirtyProjectFilters;
        /// <summary>
        /// Which counts matter depends on Type: for a "Queue" type, dirty numbers are ignored; for
        /// a "Velvodex" type, queues and custom filters are ignored; any other type is never dirty.
        /// "Queue" is checked first, so a type containing both words follows the Queue rule. Type
        /// must not be null. Example: for a Velvodex type, numbers 2 and queues 5 give 2 &gt; 0, so it
        /// is dirty.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // The match is a case-insensitive substring search, so a Type such as "queue
                // summary" follows the Queue rule.
                if (this.Type.IndexOf("Queue", System.StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    // For example, a Queue type with 4 dirty numbers and every other count 0 sums
                    // to 0, so it is not dirty.
                    return this.numOfDirtyQueues + this.numOfDirtyVelvodexGroups + this.numOfDirtyCallerFilters + this.numOfDirtyCustomFilters + this.numOfDirtyCategoryFilters + this.numOfDirtyProjectFilters > 0;
                }
                else if (this.Type.IndexOf("Velvodex", System.StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    return this.numOfDirtyNumbers + this.numOfDirtyVelvodexGroups + this.numOfDirtyCallerFilters + this.numOfDirtyCategoryFilters + this.numOfDirtyProjectFilters > 0;
                }
                else
                {
                    return false;
                }
            }
        }

        public const string ZeroConfigPropertyName = "ZeroConfig";
        private bool zeroConfig = false;
        public bool ZeroConfig
        {
            get
            {
                return zeroConfig;
            }
            set
            {
                if (zeroConfig == value)
                {
                    return;
                }
                RaisePropertyChanging(ZeroConfigPropertyName);
                zeroConfig = value;
                RaisePropertyChanged(ZeroConfigPropertyName);
            }
        }

        public bool IsDeletable
        {
            get
            {
                // The protected check comes first, so even ADMIN mode cannot delete a flagged
                // entry. It applies only when ZeroConfig is set on this entry and the configured
                // setting compares equal, case-sensitively, to "true".
                if (ZeroConfig && Configurator.Get(ZeroConfigPropertyName, "false") == "true")
                {
                    return false;
                }
                else if (ExecutionModusSpecifier.ExecModus == ExecutionModus.ADMIN)
                {
                    return true;
                }
                else if (ExecutionModusSpecifier.ExecModus == ExecutionModus.READONLY)
                {
                    return false;
                }
                // In any other mode, the entry is deletable only when the repository returns null
                // or an empty list for ReportConfigId. The repository is queried on every read of
                // this property.
                List<ModelsAndContracts.ModelsDto.TaskDto> tasks = reportConfigRepository.GetAllTasks(ReportConfigId);

                if (tasks == null || !tasks.Any())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Registers for all seven dirty-count messages on the shared default messenger. Every
        /// entry receives every report's messages, and each handler filters them by ReportId.
        /// </summary>
        public ReportConfigEntryViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<QueuesDirtyChangedArgs>(this, this.OnQueuesDirtyChanged);
            Messenger.Default.Register<NumbersDirtyChangedArgs>(this, this.OnNumbersDirtyChanged);
            Messenger.Default.Register<VelvodexGroupsDirtyChangedArgs>(this, this.OnVelvodexGroupsDirtyChanged);
            Messenger.Default.Register<CallerFiltersDirtyChangedArgs>(this, this.OnCallerFiltersDirtyChanged);
            Messenger.Default.Register<CustomFiltersDirtyChangedArgs>(this, this.OnCustomFiltersDirtyChanged);
            Messenger.Default.Register<CategoryFiltersDirtyChangedArgs>(this, this.OnCategoryFiltersDirtyChanged);
            Messenger.Default.Register<ProjectFiltersDirtyChangedArgs>(this, this.OnProjectFiltersDirtyChanged);
        }

        private void OnCustomFiltersDirtyChanged(CustomFiltersDirtyChangedArgs customFiltersDirtyChangedArgs)
        {
            // Messages for other reports are ignored. The count replaces the previous one, and
            // IsDirty is announced again because it is computed rather than stored.
            if (customFiltersDirtyChangedArgs.ReportId == this.ReportConfigId)
            {
                // IsDirty ignores this count when Type contains "Velvodex".
                this.numOfDirtyCustomFilters = customFiltersDirtyChangedArgs.NumOfDirtyCustomFilters;
                RaisePropertyChanged("IsDirty");
            }
        }

        #region Commands

        private RelayCommand editCommand;
        public RelayCommand EditCommand
        {
            get
            {
                return this.editCommand ??
                (this.editCommand = new RelayCommand(OnEditCommand));
            }
        }

        private RelayCommand deleteCommand;
        public RelayCommand DeleteCommand
        {
            get
            {
                return this.deleteCommand ??
                (this.deleteCommand = new RelayCommand(OnDeleteCommand));
            }
        }

        private RelayCommand saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                return this.saveCommand ??
                (this.saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        private void OnEditCommand()
        {
            // Sends only the id; no state changes here.
            Messenger.Default.Send(new ReportConfigEditArgs() { Id = this.ReportConfigId });
        }

        private void OnDeleteCommand()
        {
            // Entry and exit are traced at debug level around the confirmation, and the leave call
            // runs for both answers.
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnDeleteCommand");
            MessageBoxResult delresult = MessageBox.Show(string.Format(RcLocalization.ReportConfig_DeleteMessage_Confirm_Text, this.ReportName),
                RcLocalization.ReportConfig_DeleteMessage_Confirm_Caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (delresult == MessageBoxResult.Yes)
            {
                // Counts are zeroed before the delete message is sent, so any IsDirty read that
                // follows sees false.
                this.ClearChanges();
                Messenger.Default.Send(new ReportConfigDeleteArgs() { Id = this.ReportConfigId, ReportName = this.ReportName });
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDeleteCommand");
        }

        private void OnSaveCommand()
        {
            // Save is skipped without notice unless IsDirty is true. For example, a Velvodex type
            // with only dirty queues sends nothing, because IsDirty ignores queues for that type.
            if (this.IsDirty)
            {
                Messenger.Default.Send(new ReportConfigSaveArgs() { Id = this.ReportConfigId });
            }
        }

        #endregion

        /// <summary>
        /// Follows the same pattern as the other handlers: ignore other reports, overwrite the
        /// count, announce IsDirty again.
        /// </summary>
        private void OnNumbersDirtyChanged(NumbersDirtyChangedArgs numbersDirtyChangedArgs)
        {
            if (numbersDirtyChangedArgs.ReportId == this.ReportConfigId)
            {
                // IsDirty ignores this count when Type contains "Queue".
                this.numOfDirtyNumbers = numbersDirtyChangedArgs.NumOfDirtyNumbers;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnQueuesDirtyChanged(QueuesDirtyChangedArgs queuesDirtyChangedArgs)
        {
            if (queuesDirtyChangedArgs.ReportId == this.ReportConfigId)
            {
                // IsDirty ignores this count when Type contains "Velvodex" but not "Queue".
                this.numOfDirtyQueues = queuesDirtyChangedArgs.NumOfDirtyQueues;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnProjectFiltersDirtyChanged(ProjectFiltersDirtyChangedArgs projectFiltersDirtyChangedArgs)
        {
            if (projectFiltersDirtyChangedArgs.ReportId == this.ReportConfigId)
            {
                this.numOfDirtyProjectFilters = projectFiltersDirtyChangedArgs.NumOfDirtyProjectFilters;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnCategoryFiltersDirtyChanged(CategoryFiltersDirtyChangedArgs categoryFiltersDirtyChangedArgs)
        {
            if (categoryFiltersDirtyChangedArgs.ReportId == this.ReportConfigId)
            {
                this.numOfDirtyCategoryFilters = categoryFiltersDirtyChangedArgs.NumOfDirtyCategoryFilters;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnVelvodexGroupsDirtyChanged(VelvodexGroupsDirtyChangedArgs velvodexGroupDirtyChangedArgs)
        {
            if (velvodexGroupDirtyChangedArgs.ReportId == this.ReportConfigId)
            {
                this.numOfDirtyVelvodexGroups = velvodexGroupDirtyChangedArgs.NumOfDirtyVelvodexGroups;
                RaisePropertyChanged("IsDirty");
            }
        }

        private void OnCallerFiltersDirtyChanged(CallerFiltersDirtyChangedArgs callerFiltersDirtyChangedArgs)
        {
            if (callerFiltersDirtyChangedArgs.ReportId == this.ReportConfigId)
            {
                this.numOfDirtyCallerFilters = callerFiltersDirtyChangedArgs.NumOfDirtyCallerFilters;
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// Only the local counts are reset and no message is sent, so the next dirty message for
        /// this report sets a count again.
        /// </summary>
        private void ClearChanges()
        {
            this.numOfDirtyCallerFilters = 0;
            this.numOfDirtyCustomFilters = 0;
            this.numOfDirtyCategoryFilters = 0;
            this.numOfDirtyNumbers = 0;
            this.numOfDirtyProjectFilters = 0;
            this.numOfDirtyQueues = 0;
            this.numOfDirtyVelvodexGroups = 0;
            RaisePropertyChanged("IsDirty");
        }
    }
}
