/*
 * Backs a list of report columns that can be shown in several languages. It reacts to messenger
 * events for task selection, reset, save, alias and position changes. A selected task stores its
 * report, task and language ids, then LoadLanguages fetches the languages in the background. Its
 * completion sets SelectedLanguage, and that setter calls LoadColumns to fill Columns for the
 * current task, report and language. Pending edits live in two lists and a position flag;
 * ClearChanges empties them, and TriggerChange broadcasts the counts so other views can follow the
 * dirty state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.Commands;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.Calendar;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class ColumnListViewModel : ViewModelBase
    {
        public const string SelectedLanguagePropertyName = "SelectedLanguage";
        public const string SelectedColumnPropertyName = "SelectedColumn";
        public const string IsAllSelectedPropertyName = "IsAllSelected";
        public const string EditAliasPropertyName = "EditAlias";
        private readonly IReportConfigRepository reportConfigRepository;
        private readonly ObservableCollection<LanguageDto> languages = new ObservableCollection<LanguageDto>();
        /// <summary>
        /// Pending column selection changes. ClearChanges empties it, and TriggerChange sends its
        /// count as NumOfDirtyColumns.
        /// </summary>
        private readonly List<ColumnEntryViewModel> columnsToAssign = new List<ColumnEntryViewModel>();
        /// <summary>
        /// Pending alias changes, cleared and counted the same way and sent as NumOfAliases.
        /// </summary>
        private readonly List<ColumnAliasChangedArgs> columnsToAlias = new List<ColumnAliasChangedArgs>();
        private int reportId;
        private int taskId;
        /// <summary>
        /// The language stored for the current task. SelectedLanguage compares against it to decide
        /// whether to announce a language change, and it seeds the language picked after loading.
        /// </summary>
        private int languageId;
        private LanguageDto selectedLangauge;
        private ObservableCollection<ColumnEntryViewModel> columns = new ObservableCollection<ColumnEntryViewModel>();
        private ColumnEntryViewModel selectedColumn;
        /// <summary>
        /// Set by OnColumnPositionChanged and reset only by ClearChanges.
        /// </summary>
        private bool isColumnPositionDirty;
        private bool editAlias;
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;
        private RelayCommand editAliasCommand;
        private RelayCommand finishEditAliasCommand;

        /// <summary>
        /// Subscribes this instance as recipient on the default messenger for eight message types,
        /// so it only hears messages sent after construction.
        /// </summary>
        public ColumnListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedTaskChangedArgs>(this, OnSelectedTaskChanged);
            Messenger.Default.Register<ColumnSelectedChangedArgs>(this, OnColumnSelectedChanged);
            Messenger.Default.Register<ReportGenerationSaveArgs>(this, OnReportGenerationSave);
            Messenger.Default.Register<ResetTaskPanelArgs>(this, OnResetTaskPanel);
            Messenger.Default.Register<NoTaskSelectedArgs>(this, OnNoTaskSelected);
            Messenger.Default.Register<ColumnAliasChangedArgs>(this, OnColumnAliasChanged);
            Messenger.Default.Register<ColumnPositionChangedArgs>(this, OnColumnPositionChanged);
            Messenger.Default.Register<TaskAddedArgs>(this, OnTaskAdded);
        }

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
                // Any non-null change of language reloads the columns. TaskLanguageChangedArgs is
                // sent only when the new language differs from the task's stored one: with a
                // stored id 2, picking 3 reloads for 3 and sends LanguageId 3. Setting null skips
                // the reload, so Columns keeps its current entries.
                if (selectedLangauge == value) return;
                RaisePropertyChanging(SelectedLanguagePropertyName);
                selectedLangauge = value;
                if (selectedLangauge != null)
                {
                    LoadColumns();
                    if (languageId != selectedLangauge.Language_ID)
                        Messenger.Default.Send(new TaskLanguageChangedArgs() { LanguageId = selectedLangauge.Language_ID });
                }
                RaisePropertyChanged(SelectedLanguagePropertyName);
            }
        }

        public ObservableCollection<ColumnEntryViewModel> Columns
        {
            get { return columns; }
            // Has no equality check, so every assignment raises the notification.
            set
            {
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
                if (selectedColumn == value) return;
                RaisePropertyChanging(SelectedColumnPropertyName);
                selectedColumn = value;
                RaisePropertyChanged(SelectedColumnPropertyName);
            }
        }

        public bool EditAlias
        {
            get { return editAlias; }
            set
            {
                if (editAlias == value) return;
                RaisePropertyChanging(EditAliasPropertyName);
                editAlias = value;
                RaisePropertyChanged(EditAliasPropertyName);
            }
        }

        public RelayCommand SaveCommand
        {
            // Each command is created on first access and the same instance is returned
            // afterwards.
            get { return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand)); }
        }

        public RelayCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand)); }
        }

        public RelayCommand EditAliasCommand
        {
            get { return editAliasCommand ?? (editAliasCommand = new RelayCommand(OnEditAlias)); }
        }

        public RelayCommand FinishEditAliasCommand
        {
            get { return finishEditAliasCommand ?? (finishEditAliasCommand = new RelayCommand(OnFinishEditAlias)); }
        }

        private void OnCancelCommand()
        {
            // Does nothing unless there are pending changes. LoadLanguages then reselects a
            // language, and the setter reloads the columns from the repository, which replaces the
            // edited entries.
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

        private void OnColumnPositionChanged(ColumnPositionChangedArgs obj)
        {
            // Only raises IsDirty. Unlike ClearChanges it sends no messenger notification.
            isColumnPositionDirty = true;
            RaisePropertyChanged("IsDirty");
        }

        private void OnTaskAdded(TaskAddedArgs task)
        {
			// Tasks with a custom calendar range are ignored. Otherwise only a task matching the
			// current task id updates the stored language.
			if (task.RangeCode == CalendarItemCode.Custom) {
				return;
			}
            if (taskId == task.Id)
            {
                languageId = task.LanguageId;
            }
        }

        private void OnNoTaskSelected(NoTaskSelectedArgs obj)
        {
            Languages.Clear();
            // Assigning null does not trigger LoadColumns, which is why Columns is cleared
            // separately.
            SelectedLanguage = null;
            Columns.Clear();
            ClearChanges();
        }

        private void OnResetTaskPanel(ResetTaskPanelArgs obj)
        {
            Columns.Clear();
            ClearChanges();
        }

        private void OnReportGenerationSave(ReportGenerationSaveArgs reportGenerationSaveArgs)
        {
            // Acts only for the report currently shown. The task id from the message replaces the
            // stored one before saving, so the save uses the id the message carries.
            if (reportId == reportGenerationSaveArgs.ReportId)
            {
                taskId = reportGenerationSaveArgs.TaskId;
                OnSaveCommand();
            }
        }

        private void OnSelectedTaskChanged(SelectedTaskChangedArgs task)
        {
            reportId = task.ReportId;
            taskId = task.TaskId;
            languageId = task.LangaugeId;
            // A task id of zero or less clears the columns and pending changes, but loading still
            // continues below unless the report is custom.
            if (taskId <= 0)
            {
                Columns.Clear();
                ClearChanges();
            }

            // A case-sensitive substring test, so any report type containing "Custom" skips
            // loading languages.
            if (task.ReportType.Contains("Custom"))
                return;
            LoadLanguages();
        }

        private void LoadLanguages()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadLanguages");
            var worker = new BackgroundWorker();

            // The repository call runs on a worker thread. RunWorkerCompleted is raised through
            // the synchronization context captured at RunWorkerAsync, which in WPF is the UI
            // thread when started from it.
            worker.DoWork += (sender, args) => { args.Result = reportConfigRepository.GetAllLanguages(); };

            worker.RunWorkerCompleted += (sender, args) =>
                                             {
                                                 Languages.Clear();
                                                 foreach (var task in (List<LanguageDto>)args.Result)
                                                 {
                                                     Languages.Add(task);
                                                 }

                                                 // Uses the current culture's three-letter name in
                                                 // upper case, for example "DEU" for de-DE, to match
                                                 // ISOCode.
                                                 var defaultLanguage = Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName.ToUpper();
                                                 // Preference order is the task's stored language,
                                                 // then a language whose ISOCode matches the culture,
                                                 // then the first entry. This expects the repository
                                                 // to return at least one language and at most one
                                                 // per ISO code.
                                                 SelectedLanguage = Languages.FirstOrDefault(l => l.Language_ID == languageId);
                                                 if (SelectedLanguage == null)
                                                 {
                                                     var dbLanguage = Languages.SingleOrDefault(l => l.ISOCode.Equals(defaultLanguage));
                                                     SelectedLanguage = dbLanguage ?? Languages[0];
                                                 }

                                             };

            worker.RunWorkerAsync();
            // Logged when the worker has been started, not when the load finishes.
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadLanguages");
        }

        private void LoadColumns()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadColumns");
            var worker = new BackgroundWorker();

            // The language id is taken when LoadColumns is called, not when the work runs on the
            // pool thread.
            var languageIdToLoad = SelectedLanguage.Language_ID;
            // taskId and reportId are fields read when the work runs, unlike the language id. The
            // setter ensures SelectedLanguage is non-null before this method is called.
            worker.DoWork += (sender, args) => args.Result = reportConfigRepository.GetAllColumns(taskId, reportId, languageIdToLoad);

            worker.RunWorkerCompleted += (sender, args) =>
                                             {
                                                 Columns.Clear();
                                                 var columns = (List<ColumnDto>)args.Result;
                                                 foreach (var col in columns)
                                                 {
                                                     // Entries are created in Mode.Add and switched to
                                                     // Mode.Edit only after the whole list is filled and
                                                     // IsAllSelected is settled.
                                                     Columns.Add(new ColumnEntryViewModel() { Modus = Mode.Add, ColumnId = col.Column_ID, ColumnName = col.Name, Alias = col.Alias, Selected = col.Selected, Position = col.Position });
                                                 }

                                                 // With no saved task (id zero or less) every column
                                                 // starts selected.
                                                 if (taskId <= 0)
                                                     IsAllSelected = true;

                                                 // Raised even when IsAllSelected was not assigned,
                                                 // so bindings reread it for the newly loaded
                                                 // entries.
                                                 RaisePropertyChanged(IsAllSelectedPropertyName);
                                                 foreach (var column in Columns)
                                                 {
                                                     column.Modus = Mode.Edit;
                                                 }
                                             };

            worker.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadColumns");
        }

        private void ClearChanges()
        {
            // Resets all three pending-change stores together, so the counts broadcast next are
            // zero.
            columnsToAssign.Clear();
            columnsToAlias.Clear();
            isColumnPositionDirty = false;
            TriggerChange();
        }

        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);
            // Sends three messages on every call. ColumnsPositionsSavedArgs goes out even when no
            // position was saved, for example after a plain reset.
            Messenger.Default.Send(new ColumnsDirtyChangedArgs() { ReportId = reportId, NumOfDirtyColumns = columnsToAssign.Count });
            Messenger.Default.Send(new ColumnsAliasChangedArgs() { TaskId = taskId, NumOfAliases = columnsToAlias.Count });
            Messenger.Default.Send(new ColumnsPositionsSavedArgs() { TaskId = taskId });
        }
    }
}
