/*
 * Edits the column layout of report types: which columns are selected, their position and their
 * per-language names. A ConfigureColumnsArgs message starts a chain of background loads. Report
 * types load first, and picking the first type loads its sub-types and the languages. Picking a
 * language loads the columns. Renames and position changes from other view models arrive as
 * Messenger messages and are queued in this class. SaveCommand writes the queued changes through
 * the repository, and every reload of the columns discards them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using Infralution.Localization.Wpf;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class ReportColumnsViewModel:  ViewModelBase
    {
        /// <summary>
        /// Used for every read and write; the Load methods call it on BackgroundWorker threads,
        /// while save and delete call it on the caller's thread.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;
        private readonly ObservableCollection<ReportTypeDto> reportTypes = new ObservableCollection<ReportTypeDto>();
        private readonly ObservableCollection<ReportTypeDto> reportSubTypes = new ObservableCollection<ReportTypeDto>();
        private readonly ObservableCollection<LanguageDto> languages = new ObservableCollection<LanguageDto>();
        /// <summary>
        /// Pending renames, at most one entry per column id and language pair; OnColumnNameChanged
        /// overwrites the Name of an existing entry instead of adding a second one.
        /// </summary>
        private readonly List<ReportColumnNameChangedArgs> columnsToName = new List<ReportColumnNameChangedArgs>();
        private ObservableCollection<ReportColumnEntryViewModel> columns = new ObservableCollection<ReportColumnEntryViewModel>();
        /// <summary>
        /// Stays 0 until the first save; after that LoadLanguages re-selects this language instead
        /// of the one matching the UI culture.
        /// </summary>
        private int languageId;
        private ReportTypeDto selectedType;
        private LanguageDto selectedLangauge;
        private ReportColumnEntryViewModel selectedColumn;
        /// <summary>
        /// Set by any ReportColumnPositionChangedArgs message and reset only by ClearChanges;
        /// together with columnsToName it drives IsDirty.
        /// </summary>
        private bool isColumnPositionDirty;
        private bool editColumnName;

        /// <summary>
        /// Registers this instance with the default Messenger for every message type it reacts to,
        /// so loading, renames, moves, deletes and additions are all triggered by messages from
        /// elsewhere.
        /// </summary>
        public ReportColumnsViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<ConfigureColumnsArgs>(this, OnConfigureColumns);
            Messenger.Default.Register<ReportColumnNameChangedArgs>(this, OnColumnNameChanged);
            Messenger.Default.Register<ColumnSelectedChangedArgs>(this, OnColumnSelectedChanged);
            Messenger.Default.Register<ReportColumnPositionChangedArgs>(this, OnReportColumnPositionChanged);
            Messenger.Default.Register<ReportColumnDeleteArgs>(this, OnReportColumnDelete);
            Messenger.Default.Register<ReportColumnAddedArgs>(this, OnReportColumnAdded);
            Messenger.Default.Register<ReportColumnUpdatedArgs>(this, OnReportColumnUpdated);
        }

        /// <summary>
        /// Looks the column up by ColumnCode; First throws InvalidOperationException if no loaded
        /// column has that code, so the message must refer to a column of the current list.
        /// </summary>
        private void OnReportColumnUpdated(ReportColumnUpdatedArgs args)
        {
            var column = Columns.First(c => c.ColumnCode.Equals(args.ColumnCode));
            column.ColumnName = args.ColumnName;
        }

        public const string SelectedTypePropertyName = "SelectedType";

        /// <summary>
        /// Setting a non-null type starts two independent background loads, sub-types and
        /// languages, whose completions may arrive in either order.
        /// </summary>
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

                if (selectedType != null)
                {
                    LoadReportSubTypes(SelectedType.ReportType_ID);

                    LoadLanguages();
                    
                }
                RaisePropertyChanged(SelectedTypePropertyName);
            }
        }


        public const string SelectedSubTypePropertyName = "SelectedSubType";

        /// <summary>
        /// Unlike SelectedType, setting this loads only the languages and not another level of
        /// sub-types.
        /// </summary>
        public ReportTypeDto SelectedSubType
        {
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

        public const string SelectedLanguagePropertyName = "SelectedLanguage";
        /// <summary>
        /// A non-null language triggers LoadColumns; null leaves the current Columns untouched.
        /// </summary>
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


        /// <summary>
        /// Raises the change every time, with no equality check.
        /// </summary>
        public ObservableCollection<ReportColumnEntryViewModel> Columns
        {
            get { return columns; }
            set
            {
                columns = value;                
                RaisePropertyChanged("Columns");                
            }
        }

        public const string SelectedColumnPropertyName = "SelectedColumn";

        public ReportColumnEntryViewModel SelectedColumn
        {
            get
            {
                return selectedColumn;
            }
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

        /// <summary>
        /// Computed and not stored, so every place that changes the flag or the rename list must
        /// raise "IsDirty" by hand, as TriggerChange and the message handlers do.
        /// </summary>
        public bool IsDirty
        {
            get { return isColumnPositionDirty || columnsToName.Any();}
        }
      
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        /// <summary>
        /// Tri-state result for a header checkbox: with three columns of which two are selected it
        /// returns null; with no columns it returns false.
        /// </summary>
        public bool? IsAllSelected
        {
            get
            {
                if (Columns.Any())
                {
                    if (Columns.All((ReportColumnEntryViewModel col) => col.Selected)) return true;
                    if (Columns.All((ReportColumnEntryViewModel col) => !col.Selected)) return false;                    
                    return null;                                        
                }
                return false;
            }
            // The incoming value is replaced by a toggle. If every column except the one at
            // position 1 is already selected, everything is deselected and then position 1 is
            // selected again; otherwise every column is selected. Example: positions 1, 2, 3 with
            // 2 and 3 selected gives false, so 2 and 3 are cleared and 1 stays selected.
            set
            {
                RaisePropertyChanging(IsAllSelectedPropertyName);                
                value = Columns.Where(c => c.Position != 1).All(c => c.Selected) ? false : true;
                // Only columns whose state differs are touched, so SetSelected is not called on
                // columns that already match.
                foreach (var col in Columns.Where(c => c.Selected != value))
                {
                    col.SetSelected((bool)value);
                }
                if (value == false)
                {
                    var firstColumn = Columns.FirstOrDefault(c => c.Position == 1);
                    if (firstColumn != null)
                        firstColumn.SetSelected(true);
                }
                
                RaisePropertyChanged(IsAllSelectedPropertyName);
            }

        }

        public const string EditColumnNamePropertyName = "EditColumnName";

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
        /// <summary>
        /// Each command is created lazily on first access and then cached, so bindings always get
        /// the same instance.
        /// </summary>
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

        private RelayCommand editColumnNameCommand;
        public RelayCommand EditColumnNameCommand
        {
            get
            {
                return editColumnNameCommand ?? (editColumnNameCommand = new RelayCommand(OnEditColumnName));
            }
        }

        private RelayCommand finishEditColumnNameCommand;
        public RelayCommand FinishEditColumnNameCommand
        {
            get
            {
                return finishEditColumnNameCommand ??
                       (finishEditColumnNameCommand = new RelayCommand(OnFinishEditColumnName));
            }
        }

        private RelayCommand addColumnCommand;
        public RelayCommand AddColumnCommand
        {
            get
            {
                return addColumnCommand ?? (addColumnCommand = new RelayCommand(OnAddColumnCommand));
            }
        }

        /// <summary>
        /// Does nothing unless IsDirty. Renames are written first, each with the language it was
        /// queued under. Positions follow, only for columns flagged IsPositionDirty. Both use
        /// SelectedType's id.
        /// </summary>
        private void OnSaveCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveCommand"); 
            if (IsDirty)
            {
                foreach (var changedArgs in columnsToName)
                {
                    reportConfigRepository.ChangeRTColumnName(SelectedType.ReportType_ID, changedArgs.LanguageId, changedArgs.Id, changedArgs.Name);
                }

                // Remembering the language here makes later language reloads keep the language the
                // user saved in.
                languageId = selectedLangauge.Language_ID;
                if (isColumnPositionDirty)
                {                    
                    // ToList snapshots the dirty columns before the repository calls run.
                    foreach (var col in Columns.Where(c => c.IsPositionDirty).ToList())
                    {
                        reportConfigRepository.ChangeRTColumnPosition(SelectedType.ReportType_ID, col.ColumnId, col.Position);                        
                    }
                }
                // Clears the queues without reloading, so the Columns entries keep their edited
                // values.
                ClearChanges();
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveCommand"); 
        }

        /// <summary>
        /// Drops only the pending queue and the position flag; the names and positions shown in
        /// Columns are not reverted here.
        /// </summary>
        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
            }
        }

        private void OnEditColumnName()
        {
            EditColumnName = true;
        }

        private void OnFinishEditColumnName()
        {
            EditColumnName = false;
        }

        /// <summary>
        /// Passes the current type id and the ids of all loaded languages to whichever recipient
        /// handles ReportColumnShowArgs; the list is reloaded once a ReportColumnAddedArgs message
        /// arrives.
        /// </summary>
        private void OnAddColumnCommand()
        {
            ReportColumnShowArgs args = new ReportColumnShowArgs();
            args.ReportTypeId = SelectedType.ReportType_ID;
            args.SupportedLanguagesIds = Languages.Select(l => l.Language_ID).ToList();            
            Messenger.Default.Send(args);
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

        /// <summary>
        /// The Enter and Leave log calls bracket only the synchronous start; the repository call
        /// and the list update finish later in RunWorkerCompleted, which a WPF BackgroundWorker
        /// raises on the UI thread that started it.
        /// </summary>
        private void LoadReportTypes()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadReportTypes");
            var work = new BackgroundWorker();
            work.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.AllReportTypes();
            };
            work.RunWorkerCompleted += (sender, args) =>
            {
                ReportTypes.Clear();
                foreach (var item in (List<ReportTypeDto>)args.Result)
                {
                    // Contains is an ordinal, case-sensitive substring test, so any type whose
                    // Type text includes "Custom" is left out of the list.
                    if(!item.Type.Contains("Custom"))
                        ReportTypes.Add(item);
                }
                
                // Selecting the first type continues the loading chain; with no types left it sets
                // null and nothing further loads.
                SelectedType = ReportTypes.FirstOrDefault();
            };
            work.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadReportTypes");            
        }

        private void LoadReportSubTypes(int parentTypeId)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadReportSubTypes");
            var work = new BackgroundWorker();
            work.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.AllReportTypes(parentTypeId);
            };
            work.RunWorkerCompleted += (sender, args) =>
            {
                ReportSubTypes.Clear();
                foreach (var item in (List<ReportTypeDto>) args.Result)
                {
                    ReportSubTypes.Add(item);
                }

                // An empty sub-type list leaves SelectedSubType unchanged, so the languages loaded
                // for the parent type are used.
                var newSelectedType = ReportSubTypes.FirstOrDefault();
                if (newSelectedType != null)
                {
                    SelectedSubType = newSelectedType;
                }
            };
            work.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadReportSubTypes");    
        }

        private void LoadLanguages()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadLanguages");
            var work = new BackgroundWorker();
            work.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllLanguages();
            };
            work.RunWorkerCompleted += (sender, args) =>
            {
                Languages.Clear();
                foreach (var item in (List<LanguageDto>)args.Result)
                {
                    Languages.Add(item);
                }

                // With languageId 0 the language whose ISOCode equals the UI culture name, such as
                // "de-DE", is chosen, otherwise the saved id is used; if neither matches,
                // FirstOrDefault gives null and no columns are loaded.
                if(Languages.Any())
                {
                    var defaultLanguage = CultureManager.UICulture.Name;
                    SelectedLanguage = languageId==0 ? Languages.FirstOrDefault(l=> l.ISOCode.Equals(defaultLanguage)) : Languages.FirstOrDefault(l => l.Language_ID == languageId);
                }
            };
            work.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadLanguages"); 
        }

        /// <summary>
        /// Runs on every language change, add and delete. Its completion calls ClearChanges, so any
        /// unsaved renames or moves are discarded by a reload.
        /// </summary>
        private void LoadColumns()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadColumns"); 
            var work = new BackgroundWorker();
            work.DoWork += (sender, args) =>
            {
                // SelectedType is read on the worker thread; a null result tells the completion
                // handler to keep the current list.
                if (SelectedType == null)
                {
                    args.Result = null;
                    return;
                }
                SiAuto.Main.LogInt(Level.Debug, "ReportTypeId", SelectedType.ReportType_ID);
                
                args.Result = reportConfigRepository.GetAllReportTypeColumns(SelectedType.ReportType_ID,
                                                                             SelectedLanguage.Language_ID);
            };
            work.RunWorkerCompleted += (sender, args) =>
            {
                if (args.Result == null)
                {
                    SiAuto.Main.LogMessage("No columns.");
                    return;
                }
                Columns.Clear();
                foreach (var item in (List<ColumnDto>)args.Result)
                {
                    // Wraps each ColumnDto in an entry view model; Selected and Position come
                    // straight from the repository row.
                    Columns.Add(new ReportColumnEntryViewModel
                                    {
                                        ColumnId = item.Column_ID, 
                                        ColumnName = item.Name, 
                                        ColumnCode = item.ColumnCode, 
                                        Description = item.Description, 
                                        Selected = item.Selected, 
                                        Position = item.Position
                                    });
                }
                // Columns changed in place, so IsAllSelected is raised by hand for the header
                // checkbox to recompute its tri-state value.
                RaisePropertyChanging(IsAllSelectedPropertyName);
                RaisePropertyChanged(IsAllSelectedPropertyName);
                ClearChanges();                
            };
            work.RunWorkerAsync();            
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadColumns"); 
        }

        /// <summary>
        /// Resets both sources of IsDirty and notifies the binding, which leaves IsDirty false.
        /// </summary>
        private void ClearChanges()
        {            
            isColumnPositionDirty = false;
            columnsToName.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
        }

        private void OnReportColumnAdded(ReportColumnAddedArgs column)
        {
            LoadColumns();
        }

        /// <summary>
        /// The delete runs synchronously on the calling thread before the asynchronous reload, so
        /// the reload reads the list without the deleted column.
        /// </summary>
        private void OnReportColumnDelete(ReportColumnDeleteArgs column)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReportColumnDelete"); 
            reportConfigRepository.DeleteRTColumn(SelectedType.ReportType_ID, column.ColumnId);
            LoadColumns();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReportColumnDelete"); 
        }

        /// <summary>
        /// The message carries no column data; which columns moved is read later from each entry's
        /// IsPositionDirty during save.
        /// </summary>
        private void OnReportColumnPositionChanged(ReportColumnPositionChangedArgs columnPosition)
        {
            isColumnPositionDirty = true;
            RaisePropertyChanged("IsDirty");
        }

        /// <summary>
        /// Any single column's selection change can alter the tri-state header value, so it is
        /// recomputed.
        /// </summary>
        private void OnColumnSelectedChanged(ColumnSelectedChangedArgs columnSelected)
        {
            RaisePropertyChanged("IsAllSelected");
        }
        /// <summary>
        /// Stamps the message with the current language before matching, so renaming the same
        /// column in two languages yields two queue entries.
        /// </summary>
        private void OnColumnNameChanged(ReportColumnNameChangedArgs column)
        {
            column.LanguageId = selectedLangauge.Language_ID;
            var existing = columnsToName.FirstOrDefault(c => c.Id == column.Id && c.LanguageId == column.LanguageId);
            if (existing == null)
            {
                columnsToName.Add(column);
                // Raised only on the first rename of a column and language pair; a later rename
                // just updates the Name stored in the queued entry.
                RaisePropertyChanged("IsDirty");
                return;
            }
            existing.Name = column.Name;
        }

        private RelayCommand editReportColumnCommand;

        public RelayCommand EditReportColumnCommand
        {
            get
            {
                return editReportColumnCommand ?? (editReportColumnCommand = new RelayCommand(OnEditReportColumn));
            }
        }

        /// <summary>
        /// Does nothing without a selected column; otherwise sends the current type, column and
        /// language to whichever recipient handles ReportColumnEditArgs.
        /// </summary>
        private void OnEditReportColumn()
        {
            if(SelectedColumn != null)
                Messenger.Default.Send(new ReportColumnEditArgs{ReportType = SelectedType, Column=SelectedColumn, Language = SelectedLanguage});
        }
    }
}
