/*
 * Represents one column of a report in an editable list, holding its id, name, code, description,
 * position and selection state. Renaming the column or moving it to a new position broadcasts the
 * column id with the new value on the default messenger, and a position change also marks the row
 * dirty. A click or SetSelected announces the column id as the selected column, and the delete
 * command sends its message only after the user confirms.
 */
using GalaSoft.MvvmLight;
using AutoMapper;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.ModelsAndContracts.Utilities;
using ReportingConfig.UI.MessengerArgs;
using System.Windows;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class ReportColumnEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// The <see cref="ColumnName" /> property's name.
        /// </summary>
        public const string ColumnNamePropertyName = "ColumnName";

        /// <summary>
        /// The <see cref="Position" /> property's name.
        /// </summary>
        public const string PositionPropertyName = "Position";

        /// <summary>
        /// The <see cref="Selected" /> property's name.
        /// </summary>
        public const string SelectedPropertyName = "Selected";

        private string columnName;

        private int position;

        private bool selected;

        private RelayCommand clickCommand;

        private RelayCommand deleteColumnCommand;

        /// <summary>
        /// Used as the id in every message this row sends, so it has to be assigned before
        /// ColumnName or Position for those messages to name the right column.
        /// </summary>
        public int ColumnId { get; set; }

        /// <summary>
        /// Gets or sets the ColumnName
        /// </summary>
        public string ColumnName
        {
            get => columnName;
            set
            {
                if (columnName == value)
                {
                    return;
                }

                RaisePropertyChanging(ColumnNamePropertyName);
                columnName = value;
                // Sent after the field is updated, so ColumnName already returns the new name; the
                // first non-equal assignment sends this message too.
                Messenger.Default.Send(new ReportColumnNameChangedArgs { Id = ColumnId, Name = ColumnName });
                RaisePropertyChanged(ColumnNamePropertyName);
            }
        }
        
        public string ColumnCode { get; set; }
        
        public string Description { get; set; }

        /// <summary>
        /// Set to true by any real Position change and never cleared in this class; assigning an
        /// equal position leaves it unchanged.
        /// </summary>
        public bool IsPositionDirty { get; set; }

        /// <summary>
        /// Gets or sets the Position
        /// </summary>
        public int Position
        {
            get => position;
            set
            {
                if (position == value)
                {
                    return;
                }

                RaisePropertyChanging(PositionPropertyName);
                position = value;
                // Example: changing Position from 2 to 3 marks the row dirty and sends ColumnId
                // with 3; setting 3 again does nothing.
                IsPositionDirty = true;
                Messenger.Default.Send(new ReportColumnPositionChangedArgs { ColumnId = ColumnId, Position = position });
                RaisePropertyChanged(PositionPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets the Selected
        /// </summary>
        public bool Selected
        {
            get => selected;
            set
            {
                if (selected == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedPropertyName);
                selected = value;
                RaisePropertyChanged(SelectedPropertyName);
            }
        }

        public RelayCommand ClickCommand => clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));

        public RelayCommand DeleteColumnCommand => deleteColumnCommand ??
                                                   (deleteColumnCommand = new RelayCommand(OnDeleteColumn));

        /// <summary>
        /// The selection message is sent even when the value was already set; in that case only the
        /// property notifications are skipped.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value; 
            OnClickCommand();
        }

        private void OnClickCommand()
        {
            // Only the id is sent, not the selected state.
            Messenger.Default.Send(new ColumnSelectedChangedArgs {Id = ColumnId});
        }

        private void OnDeleteColumn()
        {
            // The current column name is inserted into the localized confirmation text.
            var confirmMessage = string.Format(RcLocalization.ReportColumns_DeleteColumn_ConfirmMessage_Text, columnName);
            var result = MessageBox.Show(
                confirmMessage,
                RcLocalization.ReportColumns_DeleteColumn_ConfirmMessage_Caption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            // Any answer other than Yes cancels without sending the delete message.
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            Messenger.Default.Send(new ReportColumnDeleteArgs { ColumnId = ColumnId });
        }
    }
}
