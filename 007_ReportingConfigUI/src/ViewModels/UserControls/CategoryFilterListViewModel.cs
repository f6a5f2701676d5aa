/*
 * Shows the category filters of the currently selected report config as checkable entries, keeps
 * the entries listed in dirtyCategoryFilters, and writes them to the repository on save or reloads
 * from it on cancel. Messenger messages drive it: a selection message stores the report id and
 * name and starts a background load, and save and cancel messages act only when their id matches
 * the stored report id. Saving runs on a worker task while a progress dialog is shown, and its
 * continuation on the UI context closes the dialog. ClearChanges empties the dirty list and
 * broadcasts the new dirty count for this report.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

using ReportingConfig.ModelsAndContracts;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Gurock.SmartInspect;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class CategoryFilterListViewModel : ViewModelBasevaldaNo
    {
        /// <summary>
        /// Names used where notifications are raised by string instead of by expression.
        /// </summary>
        public const string SelectedCategoryFilterPropertyName = "SelectedCategoryFilter";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// Set only by a selection message with a positive id, and compared with the id of each
        /// save and cancel message.
        /// </summary>
        private int reportId;
        private string reportName;

        /// <summary>
        /// Save assigns each selected entry here and deassigns each unselected one, and its Count
        /// is broadcast as the dirty count; it is cleared in place, never replaced.
        /// </summary>
        private readonly List<CategoryFilterEntryViewModel> dirtyCategoryFilters = new List<CategoryFilterEntryViewModel>();
        private ObservableCollection<CategoryFilterEntryViewModel> categoryFilter = new ObservableCollection<CategoryFilterEntryViewModel>();
        private CategoryFilterEntryViewModel selectedCategoryFilter;

        // Commands
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        public CategoryFilterListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // Setup Messengers
            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<CategoryFilterSelectedChangedArgs>(this, OnCategoryFilterSelectedChanged);
            Messenger.Default.Register<CategoryFiltersSaveArgs>(this, OnCategoryFiltersSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
        }

        public ObservableCollection<CategoryFilterEntryViewModel> CategoryFilters
        {
            get
            {
                return categoryFilter;
            }
            // Replaces the whole collection; the loading and selection handlers instead Clear and
            // Add on the existing instance.
            set
            {
                categoryFilter = value;
                RaisePropertyChanged(() => CategoryFilters);
            }
        }

        public CategoryFilterEntryViewModel SelectedCategoryFilter
        {
            get
            {
                return selectedCategoryFilter;
            }
            set
            {
                // A reference comparison, so assigning the same entry again raises no
                // notifications.
                if (selectedCategoryFilter == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedCategoryFilterPropertyName);
                selectedCategoryFilter = value;
                RaisePropertyChanged(SelectedCategoryFilterPropertyName);
            }
        }

        /// <summary>
        /// Created on first access, so bindings keep getting the same command instance.
        /// </summary>
        public RelayCommand SaveCommand { get { return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand)); } }
        public RelayCommand CancelCommand { get { return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand)); } }

        #region Command handling
        private void OnSaveCommand()
        {
            // When IsDirty is false nothing runs, so no progress dialog is opened.
            if (IsDirty)
            {
                RaiseWorkStartedEvent();

                // Set the ProgressDialog Texts
                ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveCategoryFilter;

                // The default scheduler runs Save off the UI thread, so the repository calls do
                // not block the window.
                Task task = Task.Factory.StartNew(Save);

                // The continuation has no options, so it also runs when Save throws, and the
                // progress dialog is closed either way; a failure is then logged and shown.
                // FromCurrentSynchronizationContext captures the caller's context, so this has to
                // be started from the UI thread.
                task.ContinueWith(t =>
                {
                    SiAuto.Main.LogMessage("Closing Category Filter Progressbar...");
                    RaiseWorkEndedEvent();
                    if (t.IsFaulted)
                    {
                        SiAuto.Main.LogException(t.Exception);
                        System.Windows.MessageBox.Show(t.Exception.GetBaseException().Message);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");

            // IsDirty is checked again on the worker thread before writing.
            if (IsDirty)
            {
                // For example, a selected entry with id 5 and an unselected one with id 7 give
                // AssignCategoryFilter(reportId, 5) and DeassignCategoryFilter(reportId, 7); if a
                // call throws, the loop stops, ClearChanges is skipped and the list keeps its
                // entries.
                foreach (CategoryFilterEntryViewModel categoryFilter in dirtyCategoryFilters)
                {
                    if (categoryFilter.Selected)
                    {
                        reportConfigRepository.AssignCategoryFilter(reportId, categoryFilter.CategroyFilterId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignCategoryFilter(reportId, categoryFilter.CategroyFilterId);
                    }
                }

                ClearChanges();
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        private void OnCancelCommand()
        {
            // Dropping the tracked entries and reloading restores the Selected states stored in
            // the repository; nothing happens when not dirty.
            if (IsDirty)
            {
                ClearChanges();
                LoadData();
            }
        }

        #endregion

        #region Messengers

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            if (reportId == reportConfigCancelChangesArgs.Id)
            {
                OnCancelCommand();
            }
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            // Unlike the save and cancel handlers, this one checks no id, so it clears changes for
            // whichever report is loaded, without reloading.
            ClearChanges();
        }

        private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
        {
            // Forwards a matching save message to the same path as the save command.
            if (reportId == reportConfigSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        private void OnCategoryFiltersSave(CategoryFiltersSaveArgs categoryFiltersSaveArgs)
        {
            if (reportId == categoryFiltersSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // An id of zero or below empties the list and clears changes but leaves reportId and
            // reportName as they were.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                CategoryFilters.Clear();
                ClearChanges();
                return;
            }

            reportId = selectedReportConfigChangedArgs.Id;
            reportName = selectedReportConfigChangedArgs.Name;
            // reportId is stored before LoadData, since the worker reads the field when it runs.
            LoadData();
        }

        #endregion

        #region Private Methods

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            // RunWorkerCompleted is raised on the synchronization context of the thread that calls
            // RunWorkerAsync, so when started from the UI the collection is changed there.
            var categoryWorker = new BackgroundWorker();
            categoryWorker.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllCategoryFilters(reportId);
            };
            categoryWorker.RunWorkerCompleted += (sender, args) =>
            {
                CategoryFilters.Clear();
                // The cast expects the repository to return a List<CategoryFilterDto>.
                var categoryFilters = (List<CategoryFilterDto>)args.Result;
                foreach (CategoryFilterDto categoryFilter in categoryFilters)
                {
                    CategoryFilters.Add(new CategoryFilterEntryViewModel
                    {
                        CategroyFilterId = categoryFilter.CategoryFilter_ID,
                        Name = categoryFilter.Name,
                        Selected = categoryFilter.Selected,
                    });
                }

                // Raised once after all entries are added, so bindings re-read the all-selected
                // state from the new list.
                RaisePropertyChanged(IsAllSelectedPropertyName);
            };

            categoryWorker.RunWorkerAsync();


            // Logged as soon as the worker starts, before the data has arrived.
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        private void ClearChanges()
        {
            dirtyCategoryFilters.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            // Sent after every clear, so listeners see a count of zero for this report id once
            // changes are saved, cancelled or ignored.
            RaisePropertyChanged(() => IsDirty);
            RaisePropertyChanged(IsAllSelectedPropertyName);
            Messenger.Default.Send(new CategoryFiltersDirtyChangedArgs { ReportId = reportId, NumOfDirtyCategoryFilters = dirtyCategoryFilters.Count });
        }

        #endregion
    }
}
