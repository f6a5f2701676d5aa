/*
 * A WPF view model for a dialog that adds a column to a report type or renames an existing one,
 * driven by MVVM Light messenger messages. A ReportColumnShowArgs message puts it in add mode,
 * stores the report type and its supported language ids, and fills AvailableColumns from the
 * repository. A ReportColumnEditArgs message switches to edit mode and selects the column being
 * edited. AddColumnCommand writes a new column and SaveColumnCommand renames one for a single
 * language; each then broadcasts its own message. The commands read state set by those handlers,
 * so a show or edit message must arrive before either command runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class ReportColumnViewModel : ViewModelBase
    {
        public const string ColumnNamePropertyName = "ColumnName";
        public const string SelectedColumnCodePropertyName = "SelectedColumnCode";

        private readonly IReportConfigRepository reportConfigRepository;
        private readonly ObservableCollection<ColumnDto> availableColumns = new ObservableCollection<ColumnDto>(); 
        private RelayCommand addColumnCommand;
        private string columnName;
        private int reportTypeId;
        private List<int> languagesIds;
        private int languageId;
        private ColumnDto selectedColumnCodeDto;
        private RelayCommand saveColumnCommand;

        public ReportColumnViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            IsAddMode = true;

            // Until one of these messages arrives, reportTypeId is 0 and languagesIds is null, and
            // both are passed to the repository by the commands.
            Messenger.Default.Register<ReportColumnShowArgs>(this, OnReportColumnShow);
            Messenger.Default.Register<ReportColumnEditArgs>(this, OnReportColumnEdit);
        }

        private void OnReportColumnEdit(ReportColumnEditArgs args)
        {
            IsAddMode = false;
            languageId = args.Language.Language_ID;
            reportTypeId = args.ReportType.ReportType_ID;
            ColumnName = args.Column.ColumnName;
            // AvailableColumns is not cleared here, so the edited column is added after any
            // entries left by an earlier show or edit message.
            AvailableColumns.Add(new ColumnDto()
            {
                ColumnCode = args.Column.ColumnCode,
                Column_ID = args.Column.ColumnId
            });

            // First returns the earliest entry with a matching code, which is the one just added
            // unless that code was already listed; it cannot fail to match after the Add above.
            SelectedColumnCode = AvailableColumns.First((c) => c.ColumnCode.Equals(args.Column.ColumnCode));
        }

        public ObservableCollection<ColumnDto> AvailableColumns
        {
            get { return availableColumns; }
        }

        public string ColumnName
        {
            get { return columnName; }
            set
            {
                // Returning early on an unchanged value keeps bound views from receiving change
                // notifications when nothing changed.
                if (columnName == value)
                {
                    return;
                }       

                RaisePropertyChanging(ColumnNamePropertyName);
                columnName = value;
                RaisePropertyChanged(ColumnNamePropertyName); 
            }
        }

        public RelayCommand AddColumnCommand
        {
            get
            {
                // The command is built once on first access; its CanExecute keeps it disabled
                // while no column code is selected, which protects OnAddColumn from a null
                // selection.
                return addColumnCommand
                       ?? (addColumnCommand = new RelayCommand(
                           () => OnAddColumn(),
                           () => SelectedColumnCode != null));
            }
        }

        public ColumnDto SelectedColumnCode
        {
            get { return selectedColumnCodeDto; }
            set
            {
                if (selectedColumnCodeDto == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedColumnCodePropertyName);
                selectedColumnCodeDto = value;
                RaisePropertyChanged(SelectedColumnCodePropertyName);
            }
        }

        private void OnReportColumnShow(ReportColumnShowArgs reportType)
        {
            IsAddMode = true;
            reportTypeId = reportType.ReportTypeId;
            languagesIds = reportType.SupportedLanguagesIds;
            LoadData();
        }

        private void OnAddColumn()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnAddColumn");

            // For example, if the repository reports 10 supported columns and 4 are still
            // available, the new column gets position 10 - 4 + 1 = 7.
            var position = reportConfigRepository.GetSupportedColumnCount() - AvailableColumns.Count + 1;
            var column = new ColumnEntryViewModel()
            {
                Position = position,
                ColumnCode = SelectedColumnCode.ColumnCode,
                ColumnName = columnName
            };

            // The repository returns the new column's id, and the code treats that id as the
            // result of the add.
            column.ColumnId = reportConfigRepository.AddRTColumn(
                reportTypeId,
                column.ColumnCode,
                column.ColumnName,
                languagesIds,
                column.Position);

            // Only a positive id counts as success; zero or a negative id shows an error box and
            // sends no ReportColumnAddedArgs.
            if (column.ColumnId > 0)
            {
                Messenger.Default.Send(new ReportColumnAddedArgs()
                {
                    ColumnId = column.ColumnId
                });
            }
            else
            {
                MessageBox.Show(
                    RcLocalization.ReportColumn_AddNewColumn_ErrorMessage_Text,
                    RcLocalization.ReportColumn_AddNewColumn_ErrorMessage_Caption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnAddColumn");
        }

        /// <summary>
        /// Set to true on construction and by the show handler, and to false by the edit handler.
        /// </summary>
        public bool IsAddMode { get; set; }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            // Uses the reportTypeId stored by the show handler just before this call.
            var availCols = reportConfigRepository.GetAllAvailableRTColumns(reportTypeId);

            // Clearing first means a repeated show message replaces the list instead of appending
            // to it.
            AvailableColumns.Clear();

            foreach (var ac in availCols)
            {
                AvailableColumns.Add(ac);
            }

            // Leaves the selection null when the report type has no columns left to add.
            // OnAddColumn reads SelectedColumnCode.ColumnCode without a check, so the add command
            // cannot run in that state.
            SelectedColumnCode = AvailableColumns.FirstOrDefault();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        /// <summary>
        /// This command has no CanExecute, so OnSaveColumn relies on the edit handler having
        /// already set SelectedColumnCode.
        /// </summary>
        public RelayCommand SaveColumnCommand
        {
            get
            {
                return saveColumnCommand
                       ?? (saveColumnCommand = new RelayCommand(
                           () => OnSaveColumn()));
            }
        }

        private void OnSaveColumn()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveColumn");

            // The rename applies only to the languageId taken from the edit message, while adding
            // a column passes every id in languagesIds.
            reportConfigRepository.UpdateRTColumnName(reportTypeId, SelectedColumnCode.ColumnCode,
                ColumnName, languageId);

            // Listeners get the column code with its new name, which lets them locate and update
            // the matching entry.
            Messenger.Default.Send(new ReportColumnUpdatedArgs()
            {
                ColumnCode = SelectedColumnCode.ColumnCode,
                ColumnName = ColumnName
            });

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveColumn");
        }
    }
}
