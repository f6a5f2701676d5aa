/*
 * View model for a dialog that creates a report column or renames an existing one. It is driven by
 * messenger traffic: a ReportColumnShowArgs message stores the report type id and the supported
 * language ids, then calls LoadData. AddColumnCommand stays disabled until a column code is
 * chosen. When run, it asks the repository to create the column and broadcasts
 * ReportColumnAddedArgs on success. SaveColumnCommand writes the new name for the selected code
 * and then broadcasts ReportColumnUpdatedArgs, so other view models can refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    public partial class ReportColumnViewModel : ViewModelBase
    {
        /// <summary>
        /// Names passed to the change notifications; they must match the property names exactly or
        /// bindings will not refresh.
        /// </summary>
        public const string ColumnNamePropertyName = "ColumnName";
        public const string SelectedColumnCodePropertyName = "SelectedColumnCode";

        private readonly ObservableCollection<ColumnDto> availableColumns = new ObservableCollection<ColumnDto>();
        private readonly IReportConfigRepository reportConfigRepository;
        private RelayCommand addColumnCommand;
        private String columnName;
        private Int32 reportTypeId;
        private List<Int32> languagesIds;
        private Int32 languageId;
        private ColumnDto selectedColumnCodeDto;
        private RelayCommand saveColumnCommand;

        public ReportColumnViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            IsAddMode = true;
            // Registrations use the default messenger with this instance as recipient, so any
            // sender of these argument types reaches this dialog.
            Messenger.Default.Register<ReportColumnShowArgs>(this, OnReportColumnShow);
            Messenger.Default.Register<ReportColumnEditArgs>(this, OnReportColumnEdit);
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
            get {
                // The can-execute check is re-evaluated when the SelectedColumnCode setter calls
                // RaiseCanExecuteChanged, so the button enables as soon as a code is picked.
                return addColumnCommand ?? (addColumnCommand = new RelayCommand(OnAddColumn, () => SelectedColumnCode != null));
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
                // Reading AddColumnCommand here creates the command if it does not exist yet, then
                // tells bound controls to re-query whether it can run.
                AddColumnCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnReportColumnShow(ReportColumnShowArgs reportType)
        {
            reportTypeId = reportType.ReportTypeId;
            languagesIds = reportType.SupportedLanguagesIds;
            LoadData();
        }

        private void OnAddColumn()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnAddColumn");

            // The new position is derived from the counts, for example 10 supported columns and 3
            // entries in AvailableColumns give 10 - 3 + 1 = 8.
            var p = reportConfigRepository.GetSupportedColumnCount() - AvailableColumns.Count + 1;
            // A column code must be chosen first; the command cannot run without one.
            var c = new ColumnEntryViewModel {Position = p, ColumnCode = SelectedColumnCode.ColumnCode, ColumnName = columnName};
            // The repository returns the new column id; a value above zero counts as success,
            // while zero or a negative value leads to the error box and no message is sent.
            c.ColumnId = reportConfigRepository.AddRTColumn(reportTypeId, c.ColumnCode, c.ColumnName, languagesIds, c.Position);
            if (c.ColumnId > 0)
            {
                Messenger.Default.Send(new ReportColumnAddedArgs { ColumnId = c.ColumnId });
            }
            else
            {
                MessageBox.Show(RcLocalization.ReportColumn_AddNewColumn_ErrorMessage_Text, RcLocalization.ReportColumn_AddNewColumn_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnAddColumn");
        }

        public Boolean IsAddMode { get; set; }

        public RelayCommand SaveColumnCommand
        {
            get
            {
                return saveColumnCommand ?? (saveColumnCommand = new RelayCommand(OnSaveColumn));
            }
        }

        private void OnSaveColumn()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveColumn");
            // SelectedColumnCode must be set before this runs, because the save command has no
            // can-execute guard and a null selection would throw here.
            reportConfigRepository.UpdateRTColumnName(reportTypeId, SelectedColumnCode.ColumnCode, ColumnName, languageId);
            Messenger.Default.Send(new ReportColumnUpdatedArgs { ColumnCode = SelectedColumnCode.ColumnCode, ColumnName = ColumnName });
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveColumn");
        }
    }
}
