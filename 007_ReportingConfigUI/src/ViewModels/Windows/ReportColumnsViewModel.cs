/*
 * View model for the column configuration window, which works through a cascade of selections:
 * report type, then subtypes and languages, then that type's columns. Each load runs a repository
 * query on a BackgroundWorker and fills the observable collections in the completion handler.
 * Choosing a language starts the column load. Messages from other view models trigger either a
 * reload of the columns (column added or deleted) or a change to the dirty state (position or
 * selection changed). Pending edits are held in columnsToName and isColumnPositionDirty, and
 * ClearChanges resets both. The edit command passes the selected column to the single-column
 * dialog through ReportColumnEditArgs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public partial class ReportColumnsViewModel : ViewModelBase
    {
        public const string SelectedTypePropertyName = "SelectedType";
        public const string SelectedSubTypePropertyName = "SelectedSubType";
        public const string SelectedLanguagePropertyName = "SelectedLanguage";
        public const string SelectedColumnPropertyName = "SelectedColumn";
        public const string IsAllSelectedPropertyName = "IsAllSelected";
        public const string EditColumnNamePropertyName = "EditColumnName";

        private readonly ObservableCollection<ReportTypeDto> reportTypes = new ObservableCollection<ReportTypeDto>();
        private readonly ObservableCollection<ReportTypeDto> reportSubTypes = new ObservableCollection<ReportTypeDto>();
        private readonly ObservableCollection<LanguageDto> languages = new ObservableCollection<LanguageDto>();
        /// <summary>
        /// Holds pending column-name changes; ClearChanges empties it after a reload or a cancel.
        /// </summary>
        private readonly List<ReportColumnNameChangedArgs> columnsToName = new List<ReportColumnNameChangedArgs>();
        private ObservableCollection<ReportColumnEntryViewModel> columns = new ObservableCollection<ReportColumnEntryViewModel>();
        private readonly IReportConfigRepository reportConfigRepository;
        private int languageId;
        private ReportTypeDto selectedType;
        private LanguageDto selectedLangauge;
        private ReportColumnEntryViewModel selectedColumn;
        /// <summary>
        /// Set when a position-change message arrives and reset by ClearChanges.
        /// </summary>
        private Boolean isColumnPositionDirty;
        private bool editColumnName;

        public ReportColumnsViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            // Each message type maps to one handler. The added and delete messages reload the
            // columns, while the position and selection messages only raise notifications.
            Messenger.Default.Register<ConfigureColumnsArgs>(this, OnConfigureColumns);
            Messenger.Default.Register<ReportColumnNameChangedArgs>(this, OnColumnNameChanged);
            Messenger.Default.Register<ColumnSelectedChangedArgs>(this, OnColumnSelectedChanged);
            Messenger.Default.Register<ReportColumnPositionChangedArgs>(this, OnReportColumnPositionChanged);
            Messenger.Default.Register<ReportColumnDeleteArgs>(this, OnReportColumnDelete);
            Messenger.Default.Register<ReportColumnAddedArgs>(this, OnReportColumnAdded);
            Messenger.Default.Register<ReportColumnUpdatedArgs>(this, OnReportColumnUpdated);
        }

        public ReportTypeDto SelectedType
        {
            get { return selectedType; }
        
            set
            {
                if (selectedType == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedTypePropertyName);
                selectedType = value;

                // Only a non-null type starts the loads; setting null leaves the subtype and
                // language lists as they were.
                if (selectedType != null)
                {
                    // Both loads are asynchronous, so the collections still hold the previous data
                    // when the notification below fires.
                    LoadReportSubTypes(selectedType.ReportType_ID);
                    LoadLanguages();
                }
                
                RaisePropertyChanged(SelectedTypePropertyName);
            }
        }

        public ReportTypeDto SelectedSubType
        {
            // Reads and writes the same selectedType field as SelectedType, so picking a subtype
            // replaces the type id later used by LoadColumns and by delete; it reloads languages
            // but not subtypes.
            get { return selectedType; }
        
            set
            {
                if (selectedType == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedSubTypePropertyName);
                selectedType = value;

                if (selectedType != null)
                {
                    LoadLanguages();
                }
                
                RaisePropertyChanged(SelectedSubTypePropertyName);
            }
        }

        public ObservableCollection<ReportTypeDto> ReportTypes
        {
            get { return reportTypes; }
        }

        public ObservableCollection<ReportTypeDto> ReportSubTypes
        {
            get { return reportSubTypes; }
        }

        public ObservableCollection<LanguageDto> Languages
        {
            get { return languages; }
        }

        public LanguageDto SelectedLanguage
        {
            get { return selectedLangauge; }
        
            set
            {
                if (selectedLangauge == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedLanguagePropertyName);
                selectedLangauge = value;

                if (selectedLangauge != null)
                {
                    LoadColumns();
                }

                RaisePropertyChanged(SelectedLanguagePropertyName);
            }
        }

        public ObservableCollection<ReportColumnEntryViewModel> Columns
        {
            get { return columns; }
            set
            {
                // No equality check, so every assignment raises "Columns"; the loaders refill the
                // existing instance instead of assigning a new one.
                columns = value;
                RaisePropertyChanged("Columns");
            }
        }

        public ReportColumnEntryViewModel SelectedColumn
        {
            get { return selectedColumn; }
        
            set
            {
                if (selectedColumn == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedColumnPropertyName);
                selectedColumn = value;

                RaisePropertyChanged(SelectedColumnPropertyName);
            }
        }

        public bool EditColumnName
        {
            get { return editColumnName; }
            set
            {
                if (editColumnName == value)
                {
                    return;
                }

                RaisePropertyChanging(EditColumnNamePropertyName);
                editColumnName = value;
                RaisePropertyChanged(EditColumnNamePropertyName);
            }
        }

        private RelayCommand saveCommand;

        public RelayCommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        private RelayCommand cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand));
            }
        }

        private void OnCancelCommand()
        {
            // Pending tracking is reset through ClearChanges only when IsDirty reports changes;
            // the column list itself is not reloaded.
            if (IsDirty)
            {
                ClearChanges();
            }
        }

        private void OnConfigureColumns(ConfigureColumnsArgs obj)
        {
            LoadData();
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            LoadReportTypes();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        private void LoadReportTypes()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadReportTypes");

            // DoWork runs off the UI thread, and RunWorkerCompleted is raised on the thread that
            // started the worker, which is why the collections are changed only in the completion
            // handler.
            var asyncLoad = new BackgroundWorker();
            asyncLoad.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.AllReportTypes();
            };
            asyncLoad.RunWorkerCompleted += (sender, args) =>
            {
                // A null result leaves the current list untouched; if the repository call threw,
                // reading args.Result rethrows that error here.
                if (args.Result == null)
                {
                    SiAuto.Main.LogMessage("No report types.");
                    return;
                }

                ReportTypes.Clear();
                // The cast expects a List<ReportTypeDto>; any other result type throws.
                var r = (List<ReportTypeDto>)args.Result;
                foreach (var reportTypeDto in r)
                {
                    ReportTypes.Add(reportTypeDto);
                }
            };
            asyncLoad.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadReportTypes");
        }

        private void LoadReportSubTypes(Int32 parentTypeId)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadReportSubTypes");

            var asyncLoad = new BackgroundWorker();
            asyncLoad.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.AllReportTypes(parentTypeId);
            };
            asyncLoad.RunWorkerCompleted += (sender, args) =>
            {
                if (args.Result == null)
                {
                    SiAuto.Main.LogMessage("No report subtypes.");
                    return;
                }

                ReportSubTypes.Clear();
                var r = (List<ReportTypeDto>)args.Result;
                foreach (var reportTypeDto in r)
                {
                    ReportSubTypes.Add(reportTypeDto);
                    // For the default subtype of this parent, the handler only raises the
                    // SelectedSubType notification; it assigns nothing, so bindings re-read the
                    // getter, which returns selectedType.
                    if (reportTypeDto.Parent_ReportType_Id == parentTypeId && reportTypeDto.IsDefault)
                    {
                        RaisePropertyChanged(SelectedSubTypePropertyName);
                    }
                }
            };
            asyncLoad.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadReportSubTypes");
        }

        private void LoadLanguages()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadLanguages");

            var asyncLoad = new BackgroundWorker();
            asyncLoad.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllLanguages();
            };
            asyncLoad.RunWorkerCompleted += (sender, args) =>
            {
                if (args.Result == null)
                {
                    SiAuto.Main.LogMessage("No languages.");
                    return;
                }

                Languages.Clear();

                // A missing key yields null, so no ISO code matches and defaultLanguageId stays at
                // -1.
                var defaultLanguage = System.Configuration.ConfigurationManager.AppSettings["DefaultErrorMessageLanguageISOCode"];
                var defaultLanguageId = -1;

                var r = (List<LanguageDto>)args.Result;
                foreach (var languageDto in r)
                {
                    // Equals here is a case-sensitive string comparison against the configured
                    // code, and the last matching entry wins.
                    if (languageDto.ISOCode.Equals(defaultLanguage))
                    {
                        defaultLanguageId = languageDto.Language_ID;
                    }

                    Languages.Add(languageDto);
                }

                // Replaces the selection when none exists or when no loaded language has the id in
                // languageId; SingleOrDefault throws if two loaded languages share that id.
                if (selectedLangauge == null || languages.SingleOrDefault(l => l.Language_ID == languageId) == null)
                {
                    // Prefers the configured default and falls back to the repository's closest
                    // user language; if neither matches, SelectedLanguage becomes null and no
                    // column load starts.
                    SelectedLanguage = languages.SingleOrDefault(l => l.Language_ID == defaultLanguageId) ?? 
                        languages.SingleOrDefault(l => l.Language_ID == reportConfigRepository.GetClosestUserLanguageId());
                }
            };
            asyncLoad.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadLanguages");
        }

        private void LoadColumns()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadColumns");
            var asyncLoad = new BackgroundWorker();
            asyncLoad.DoWork += (sender, args) =>
            {
                // This runs on the worker thread and reads SelectedType and SelectedLanguage
                // there; a null type gives a null result, so the existing columns stay.
                if (SelectedType == null)
                {
                    args.Result = null;
                    return;
                }
                SiAuto.Main.LogInt(Level.Debug, "ReportTypeId", SelectedType.ReportType_ID);
                args.Result = reportConfigRepository.GetAllReportTypeColumns(SelectedType.ReportType_ID, SelectedLanguage.Language_ID);
            };

            asyncLoad.RunWorkerCompleted += (sender, args) =>
            {
                if (args.Result == null)
                {
                    SiAuto.Main.LogMessage("No columns.");
                    return;
                }
                
                // The list is cleared and refilled in place, keeping the same collection instance
                // for bindings.
                Columns.Clear();
                
                var r = (List<ColumnDto>)args.Result;
                foreach (var columnDto in r)
                {
                    Columns.Add(new ReportColumnEntryViewModel
                    {
                        ColumnId = columnDto.Column_ID, 
                        ColumnName = columnDto.Name, 
                        ColumnCode = columnDto.ColumnCode, 
                        Description = columnDto.Description, 
                        Selected = columnDto.Selected,
                        Position = columnDto.Position
                    });
                }

                // After a fresh load, pending name and position edits refer to the old list, so
                // ClearChanges drops them once the selection state has been reset.
                IsAllSelected = true;
                RaisePropertyChanged(IsAllSelectedPropertyName);

                ClearChanges();
            };

            asyncLoad.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadColumns");
        }

        private void ClearChanges()
        {
            // Resets both trackers, then notifies IsDirty so dirty-dependent controls refresh.
            isColumnPositionDirty = false;
            columnsToName.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            // Only raises the IsDirty notification; the value itself is computed by the IsDirty
            // getter.
            RaisePropertyChanged("IsDirty");
        }

        private void OnReportColumnAdded(ReportColumnAddedArgs column)
        {
            // Any added column triggers a full reload, so the new entry appears with the positions
            // stored by the repository.
            LoadColumns();
        }

        private void OnReportColumnDelete(ReportColumnDeleteArgs column)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReportColumnDelete");
            // The delete runs synchronously on the calling thread and needs SelectedType to be
            // non-null; the reload then refreshes the list from the repository.
            reportConfigRepository.DeleteRTColumn(SelectedType.ReportType_ID, column.ColumnId);
            LoadColumns();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReportColumnDelete");
        }

        private void OnReportColumnPositionChanged(ReportColumnPositionChangedArgs columnPosition)
        {
            // Only marks the state dirty; the new position is not stored until a save.
            isColumnPositionDirty = true;
            RaisePropertyChanged("IsDirty");
        }

        private void OnColumnSelectedChanged(ColumnSelectedChangedArgs columnSelected)
        {
            // A single column's checkbox change makes bindings re-read IsAllSelected.
            RaisePropertyChanged(IsAllSelectedPropertyName);
        }

        private RelayCommand editReportColumnCommand;

        public RelayCommand EditReportColumnCommand
        {
            get
            {
                return editReportColumnCommand ?? (editReportColumnCommand = new RelayCommand(OnEditReportColumn));
            }
        }

        private void OnEditReportColumn()
        {
            if (SelectedColumn != null)
            {
                // ReportColumnViewModel registers for this message type, so the type, column and
                // language reach the single-column dialog; with nothing selected, no message is
                // sent.
                Messenger.Default.Send(new ReportColumnEditArgs {ReportType = SelectedType, Column = SelectedColumn, Language = SelectedLanguage});
            }
        }

        private RelayCommand editColumnNameCommand;

        public RelayCommand EditColumnNameCommand
        {
            get
            {
                return editColumnNameCommand ?? (editColumnNameCommand = new RelayCommand(OnEditColumnName));
            }
        }

        private void OnEditColumnName()
        {
            // Switches the view into inline name-editing mode; FinishEditColumnNameCommand
            // switches it back.
            EditColumnName = true;
        }

        private RelayCommand finishEditColumnNameCommand;

        public RelayCommand FinishEditColumnNameCommand
        {
            get
            {
                return finishEditColumnNameCommand ?? (finishEditColumnNameCommand = new RelayCommand(OnFinishEditColumnName));
            }
        }

        private void OnFinishEditColumnName()
        {
            EditColumnName = false;
        }

        private RelayCommand addColumnCommand;

        public RelayCommand AddColumnCommand
        {
            get
            {
                // Created once on first access and reused afterwards, like the other commands in
                // this class.
                return addColumnCommand ?? (addColumnCommand = new RelayCommand(OnAddColumnCommand));
            }
        }
    }
}
