/*
 * Keeps the column list of a report task for one language and holds the user's unsaved column
 * edits until they are saved or cancelled. Messenger messages drive it: a task change stores the
 * report, task and language ids and starts a background load of languages; choosing a language
 * starts a background load of that task's columns. Selection toggles, alias edits and position
 * changes collect in two lists and a flag, which together make IsDirty. Saving writes them through
 * the repository, and ClearChanges empties them and broadcasts the new counts. The ids from the
 * last task change must be set before loads or saves, as both read them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Infralution.Localization.Wpf;
using ReportingConfig.Calendar;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class ColumnListViewModel : ViewModelBase
    {
        #region Fields

        public const string SelectedLanguagePropertyName = "SelectedLanguage";
        public const string SelectedColumnPropertyName = "SelectedColumn";
        public const string IsAllSelectedPropertyName = "IsAllSelected";
        public const string EditAliasPropertyName = "EditAlias";

        /// <summary>
        /// Every read and write goes through this repository: reads run on BackgroundWorker
        /// threads, writes run on the thread that saves.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        private readonly ObservableCollection<LanguageDto> languages = new ObservableCollection<LanguageDto>();
        /// <summary>
        /// Backing field for SelectedLanguage; the spelling is used throughout, so rename it
        /// everywhere or nowhere.
        /// </summary>
        private LanguageDto selectedLangauge;
        private ObservableCollection<ColumnEntryViewModel> columns = new ObservableCollection<ColumnEntryViewModel>();
        private ColumnEntryViewModel selectedColumn;
        /// <summary>
        /// Set by OnSelectedTaskChanged; saves and column loads read reportId and taskId, and
        /// TriggerChange puts them into its messages.
        /// </summary>
        private int reportId;
        private int taskId;
        /// <summary>
        /// The language saved for the task: LoadLanguages uses it to choose the start language (0
        /// means use the UI culture), and the SelectedLanguage setter compares against it before
        /// sending TaskLanguageChangedArgs; it changes on save and in OnTaskAdded.
        /// </summary>
        private int languageId;
        /// <summary>
        /// Columns whose checkbox was toggled since the last save; a second toggle removes the
        /// column again, so the list holds net changes only, and saving splits it by the column's
        /// current Selected value.
        /// </summary>
        private readonly List<ColumnEntryViewModel> columnsToAssign = new List<ColumnEntryViewModel>();
        /// <summary>
        /// At most one pending alias per column id and language pair, kept by OnColumnAliasChanged;
        /// later edits of the same pair overwrite the alias.
        /// </summary>
        private readonly List<ColumnAliasChangedArgs> columnsToAlias = new List<ColumnAliasChangedArgs>();
        /// <summary>
        /// Set by any position message; which columns moved is read from each entry's
        /// IsPositionDirty only when saving.
        /// </summary>
        private bool isColumnPositionDirty;
        private bool editAlias;

        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;
        private RelayCommand editAliasCommand;
        private RelayCommand finishEditAliasCommand;

        #endregion

        #region Constructors

        public ColumnListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            // These registrations are how the rest of the UI reaches this view model; it does not
            // expose methods for task or column changes.
            Messenger.Default.Register<SelectedTaskChangedArgs>(this, OnSelectedTaskChanged);
            Messenger.Default.Register<ColumnSelectedChangedArgs>(this, OnColumnSelectedChanged);
            Messenger.Default.Register<ReportGenerationSaveArgs>(this, OnReportGenerationSave);
            Messenger.Default.Register<ResetTaskPanelArgs>(this, OnResetTaskPanel);
            Messenger.Default.Register<NoTaskSelectedArgs>(this, OnNoTaskSelected);
            Messenger.Default.Register<ColumnAliasChangedArgs>(this, OnColumnAliasChanged);
            Messenger.Default.Register<ColumnPositionChangedArgs>(this, OnColumnPositionChanged);
            Messenger.Default.Register<TaskAddedArgs>(this, OnTaskAdded);
        }

        #endregion

        #region Properties

        public ObservableCollection<LanguageDto> Languages
        {
            get { return languages; }
        }

        public LanguageDto SelectedLanguage
        {
            get
            {
                return selectedLangauge;
            }
            set
            {
                if (selectedLangauge == value)
                {
                    return;
                }
                // A non-null language reloads the columns for it, and a language other than the
                // task's saved one is broadcast; setting null, as OnNoTaskSelected does, skips
                // both.
                RaisePropertyChanging(SelectedLanguagePropertyName);
                selectedLangauge = value;
                if (selectedLangauge != null)
                {
                    // LoadColumns reads SelectedLanguage, so the field must be assigned before
                    // this call.
                    LoadColumns();
                    if (languageId != selectedLangauge.Language_ID)
                    {
                        Messenger.Default.Send(new TaskLanguageChangedArgs { LanguageId = selectedLangauge.Language_ID });
                    }
                }
                RaisePropertyChanged(SelectedLanguagePropertyName);
            }
        }

        public ObservableCollection<ColumnEntryViewModel> Columns
        {
            get { return columns; }
            set
            {
                // Replaces the collection; the rest of the class clears and refills the existing
                // one instead.
                columns = value;
                RaisePropertyChanged("Columns");
            }
        }

        public ColumnEntryViewModel SelectedColumn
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

        public bool IsDirty
        {
            get
            {
                // Computed from the three buffers with no backing field, so any code that changes
                // them must raise "IsDirty" itself, as OnColumnPositionChanged,
                // OnColumnAliasChanged and TriggerChange do.
                return isColumnPositionDirty || columnsToAssign.Any() || columnsToAlias.Any();
            }
        }

        public bool? IsAllSelected
        {
            // Three states for a tri-state checkbox: true when every column is selected, false
            // when none are or the list is empty, null when mixed.
            get
            {
                if (Columns.Any())
                {
                    if (Columns.All(col => col.Selected))
                    {
                        return true;
                    }
                    if (Columns.All(col => !col.Selected))
                    {
                        return false;
                    }
                    return null;
                }
                return false;

            }
            // The assigned value is ignored and recomputed from the columns other than position 1.
            // With positions 1, 2, 3 and only 2 selected, value becomes true and all are selected;
            // with 2 and 3 both selected, value becomes false, all are cleared and position 1 is
            // selected again.
            set
            {
                RaisePropertyChanging(IsAllSelectedPropertyName);
                var otherColumns = Columns.Where(c => c.Position != 1);
                value = !otherColumns.All(c => c.Selected);
                foreach (var column in Columns.Where(c => c.Selected != value))
                {
                    column.SetSelected(value == true);
                }

                if (value == false)
                {
                    // Expects a column at position 1 to exist, as First throws
                    // InvalidOperationException when none matches.
                    Columns.First(c => c.Position == 1).SetSelected(true);
                }
                RaisePropertyChanged(IsAllSelectedPropertyName);
            }
        }

        public bool EditAlias
        {
            get
            {
                return editAlias;
            }
            
            set
            {
                if (editAlias == value)
                {
                    return;
                }
                RaisePropertyChanging(EditAliasPropertyName);
                editAlias = value;
                RaisePropertyChanged(EditAliasPropertyName);
            }
        }

        #endregion

        #region Commands

        public RelayCommand SaveCommand
        {
            get
            {
                // Each command is built on first access and reused after that.
                return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand));
            }
        }

        public RelayCommand EditAliasCommand
        {
            get
            {
                return editAliasCommand ?? (editAliasCommand = new RelayCommand(OnEditAlias));
            }
        }

        public RelayCommand FinishEditAliasCommand
        {
            get
            {
                return finishEditAliasCommand ?? (finishEditAliasCommand = new RelayCommand(OnFinishEditAlias));
            }
        }
        #endregion

        #region Methods

        private void OnSaveCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveCommand");

            // A save with no pending changes does nothing, which also keeps the repository
            // untouched when OnReportGenerationSave calls this.
            if (IsDirty)
            {
                // A toggled column that is now selected gets assigned, one now cleared gets
                // deassigned; a column toggled twice was already dropped from the list.
                var assignColumnIds =
                    columnsToAssign.Where(c => c.Selected)
                        .Select(c => c.ColumnId)
                        .ToList();

                var deassignColumnIds =
                    columnsToAssign.Where(c => !c.Selected)
                        .Select(c => c.ColumnId)
                        .ToList();

                if (assignColumnIds.Any())
                {
                    reportConfigRepository.AssignColumns(taskId, assignColumnIds);
                }
                if (deassignColumnIds.Any())
                {
                    reportConfigRepository.DeassignColumns(taskId, deassignColumnIds);
                }

                foreach (var columnAlias in columnsToAlias)
                {
                    // Each alias is written with the language stamped on it when it was buffered,
                    // which may differ from the language now shown.
                    reportConfigRepository.DefineAlias(taskId, columnAlias.Id, reportId, columnAlias.LanguageId, columnAlias.Alias);
                }

                // The shown language becomes the task's saved language, so later SelectedLanguage
                // changes compare against it.
                languageId = selectedLangauge.Language_ID;

                if (isColumnPositionDirty)
                {
                    // The positions of all moved columns are written from the current list, not
                    // from the messages that flagged the change.
                    foreach (var columnEntryViewModel in Columns.Where(c => c.IsPositionDirty).ToList())
                    {
                        reportConfigRepository.ChangePosition(taskId, columnEntryViewModel.ColumnId, columnEntryViewModel.Position);
                    }
                }

                ClearChanges();
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveCommand");
        }

        private void OnCancelCommand()
        {
            // Dropping the buffers and reloading languages brings the view back to the stored
            // state; reselecting a language reloads the columns only when the setter sees a
            // different language object.
            if (IsDirty)
            {
                ClearChanges();
                LoadLanguages();
            }

        }

        private void OnEditAlias()
        {
            EditAlias = true;    
        }

        private void OnFinishEditAlias()
        {
            EditAlias = false; 
        }

        /// <summary>
        /// Any position message marks the list dirty; the message content is not read.
        /// </summary>
        private void OnColumnPositionChanged(ColumnPositionChangedArgs obj)
        {
            isColumnPositionDirty = true;
            RaisePropertyChanged("IsDirty");
        }

        private void OnTaskAdded(TaskAddedArgs task)
        {
            // Tasks with a custom range are ignored; for the current task, the added task's
            // language becomes the saved language.
            if (task.RangeCode == CalendarItemCode.Custom)
            {
                return;
            }
            if(taskId == task.Id)
            {
                languageId = task.LanguageId;
            }
        }

        private void OnColumnAliasChanged(ColumnAliasChangedArgs obj)
        {
            // The message is stamped with the shown language before the lookup, so the same column
            // edited in two languages gives two entries. Example: two edits of column 5 in
            // language 2 leave one entry holding the second alias, and count messages go out only
            // when an entry is added.
            obj.LanguageId = SelectedLanguage.Language_ID;
            var existingAliasChange = columnsToAlias.FirstOrDefault(c => c.Id == obj.Id && c.LanguageId == obj.LanguageId);
            if (existingAliasChange == null)
            {                               
                // The message object itself is stored, so the later overwrite of Alias changes the
                // buffered entry directly.
                columnsToAlias.Add(obj);
                RaisePropertyChanged("IsDirty");                
                Messenger.Default.Send(new ColumnsAliasChangedArgs { TaskId = taskId, NumOfAliases = columnsToAlias.Count });
            }
            else
            {
                existingAliasChange.Alias = obj.Alias;
            }
        }

        private void OnNoTaskSelected(NoTaskSelectedArgs obj)
        {
            Languages.Clear();
            // Clearing the selection to null avoids a column load for a task that no longer
            // exists.
            SelectedLanguage = null;
            Columns.Clear();
            ClearChanges();
        }

        /// <summary>
        /// Unlike OnNoTaskSelected, the languages and the selected language stay in place.
        /// </summary>
        private void OnResetTaskPanel(ResetTaskPanelArgs obj)
        {
            Columns.Clear();
            ClearChanges();
        }

        private void OnReportGenerationSave(ReportGenerationSaveArgs reportGenerationSaveArgs)
        {
            // Only saves for the report shown here; the task id from the message is stored first
            // so the repository writes target it.
            if(reportId == reportGenerationSaveArgs.ReportId)
            {
                taskId = reportGenerationSaveArgs.TaskId;
                OnSaveCommand();
            }
        }

        private void OnColumnSelectedChanged(ColumnSelectedChangedArgs columnSelectedChangedArgs)
        {
            // Unknown column ids are ignored. Example: clicking column 7 twice adds it on the
            // first click and removes it on the second, since Remove returns false only when it
            // was absent.
            var selectedColumn = Columns.FirstOrDefault(col => col.ColumnId == columnSelectedChangedArgs.Id);
            if (selectedColumn != null)
            {
                if (!columnsToAssign.Remove(selectedColumn))
                {
                    columnsToAssign.Add(selectedColumn);
                }
                TriggerChange();
            }
        }

        private void OnSelectedTaskChanged(SelectedTaskChangedArgs task)
        {
            reportId = task.ReportId;
            taskId = task.TaskId;
            languageId = task.LangaugeId;
            // The ids are stored before ClearChanges so its messages carry the new report and task
            // ids.
            if (taskId <= 0)
            {
                Columns.Clear();
                ClearChanges();
            }

            // Report types whose name contains "Custom" skip the language load, so no columns are
            // loaded for them here.
            if (!task.ReportType.Contains("Custom"))
            {
                LoadLanguages();
            }
        }

        private void LoadLanguages()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadLanguages");

            // The repository call runs on the worker thread, while the completed handler fills
            // Languages; BackgroundWorker runs that handler on the synchronization context it was
            // started from, typically the UI thread.
            var languageLoader = new BackgroundWorker();
            languageLoader.DoWork += (sender, args) =>
                                         {
                                             args.Result = reportConfigRepository.GetAllLanguages();
                                         };
            languageLoader.RunWorkerCompleted += (sender, args) =>
                                                     {
                                                         Languages.Clear();
                                                         foreach (var languageDto in (List<LanguageDto>)args.Result)
                                                         {
                                                             Languages.Add(languageDto);
                                                         }

                                                         if (Languages.Any())
                                                         {
                                                             // With no saved language the UI culture name must
                                                             // equal an ISOCode exactly, for example "de-DE"; if
                                                             // no language matches, SelectedLanguage becomes null
                                                             // and no columns load.
                                                             var defaultLanguage = CultureManager.UICulture.Name;
                                                             SelectedLanguage = languageId == 0
                                                                     ? Languages.FirstOrDefault(l => l.ISOCode.Equals(defaultLanguage))
                                                                     : Languages.FirstOrDefault(l => l.Language_ID == languageId);
                                                         }
                                                     };
            languageLoader.RunWorkerAsync();


            
            // This log call marks when the load starts, not when it finishes.
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadLanguages");
        }

        private void LoadColumns()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadColumns");

            var columnLoader = new BackgroundWorker();
            // The language id is taken when LoadColumns is called, not when the work runs on the
            // worker thread.
            var languageIdToLoad = SelectedLanguage.Language_ID;
            columnLoader.DoWork += (sender, args) =>
                                       {
                                           // taskId and reportId are read here when the worker
                                           // runs, unlike the language id taken above.
                                           args.Result = reportConfigRepository.GetAllColumns(taskId, reportId, languageIdToLoad);
                                       };
            columnLoader.RunWorkerCompleted += (sender, args) =>
                                                   {
                                                       Columns.Clear();
                                                       foreach (var columnDto in (List<ColumnDto>)args.Result)
                                                       {
                                                           // Entries are built in Add mode and switched to Edit
                                                           // only after the list and the IsAllSelected step are
                                                           // done.
                                                           Columns.Add(new ColumnEntryViewModel
                                                                           {
                                                                               Modus = Mode.Add,
                                                                               ColumnId = columnDto.Column_ID,
                                                                               ColumnName = columnDto.Name,
                                                                               Alias = columnDto.Alias,
                                                                               Selected = columnDto.Selected,
                                                                               Position = columnDto.Position				
                                                                           });
                                                       }
                                                       if(taskId <= 0)
                                                       {
                                                           // For a new task this goes through the IsAllSelected
                                                           // setter, so the result depends on current
                                                           // selections: if every column except position 1 is
                                                           // already selected, the setter clears them and keeps
                                                           // position 1.
                                                           IsAllSelected = true;
                                                       }
                                                       // Raised after every load so the tri-state checkbox
                                                       // reflects the new list even when the setter above
                                                       // did not run.
                                                       RaisePropertyChanged(IsAllSelectedPropertyName);

                                                       foreach (var columnEntryViewModel in Columns)
                                                       {
                                                           columnEntryViewModel.Modus = Mode.Edit;
                                                       }
                                                   };
            columnLoader.RunWorkerAsync();
            
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadColumns");
        }

        /// <summary>
        /// Empties all three buffers, then notifies, so listeners see zero counts and IsDirty
        /// false.
        /// </summary>
        private void ClearChanges()
        {
            columnsToAssign.Clear();
            columnsToAlias.Clear();
            isColumnPositionDirty = false;
            TriggerChange();
        }

        /// <summary>
        /// The dirty count sent counts toggled selections only, and the positions-saved message
        /// goes out on every call, including single column toggles.
        /// </summary>
        private void TriggerChange()
        {            
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);

            Messenger.Default.Send(new ColumnsDirtyChangedArgs {ReportId = reportId, NumOfDirtyColumns = columnsToAssign.Count});
            // The alias notification is sent with the count of pending aliases.
            Messenger.Default.Send(new ColumnsAliasChangedArgs {TaskId = taskId, NumOfAliases = columnsToAlias.Count});
            Messenger.Default.Send(new ColumnsPositionsSavedArgs {TaskId = taskId});
        }

        #endregion
    }
}
