/*
 * View model for one report column in a list. Changes to ColumnName and Position are sent on the
 * default messenger, keyed by ColumnId, and a Position change also sets IsPositionDirty. Clicks
 * and SetSelected send a column-selection message. The delete command asks the user to confirm
 * before sending a delete message. This class changes no list itself; it only sends these
 * messages.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.ModelsAndContracts.Properties;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class ReportColumnEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// Set ColumnId before ColumnName or Position, because their setters copy ColumnId into
        /// messages at that moment; until then it is 0.
        /// </summary>
        public int ColumnId { get; set; }

        public const string ColumnNamePropertyName = "ColumnName";
        private string columnName;
        public string ColumnName
        {
            get
            {
                return columnName;
            }

            set
            {
                if (columnName == value)
                {
                    return;
                }

                RaisePropertyChanging(ColumnNamePropertyName);
                columnName = value;
                // The message goes out after the field is updated but before PropertyChanged, so
                // receivers already read the new name. Reassigning the same name sends nothing.
                Messenger.Default.Send(new ReportColumnNameChangedArgs() { Id = ColumnId, Name = ColumnName });
                RaisePropertyChanged(ColumnNamePropertyName);
            }
        }
        public string ColumnCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Set to true by the Position setter on any change, including the first assignment away
        /// from 0. Nothing in this class resets it.
        /// </summary>
        public bool IsPositionDirty { get; set; }

        public const string PositionPropertyName = "Position";
        private int position;
        public int Position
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
                position = value;
                // For example, setting 3 and then 3 again marks the position dirty and sends one
                // message with ColumnId and 3, because the second call returns early.
                IsPositionDirty = true;

                Messenger.Default.Send(new ReportColumnPositionChangedArgs() { ColumnId = ColumnId, Position = position });

                RaisePropertyChanged(PositionPropertyName);
            }
        }

        public const string SelectedPropertyName = "Selected";
        private bool selected;
        public bool Selected
        {
            get
            {
                return selected;
            }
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

        private RelayCommand clickCommand;
        public RelayCommand ClickCommand
        {
            get
            {
                return clickCommand ??
                (clickCommand = new RelayCommand(OnClickCommand));
            }
        }

        /// <summary>
        /// Sets the flag and then sends the same message as a click, even when Selected was already
        /// value.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private RelayCommand deleteColumnCommand;
        public RelayCommand DeleteColumnCommand
        {
            get
            {
                return deleteColumnCommand ??
                (deleteColumnCommand = new RelayCommand(OnDeleteColumn));
            }
        }

        /// <summary>
        /// Sends only ColumnId; Selected is not changed here.
        /// </summary>
        void OnClickCommand()
        {
            Messenger.Default.Send(new ColumnSelectedChangedArgs { Id = ColumnId });
        }

        private void OnDeleteColumn()
        {
            // The confirmation text is formatted with the current column name. Choosing No sends
            // nothing.
            MessageBoxResult delresult = MessageBox.Show(string.Format(RcLocalization.ReportColumns_DeleteColumn_ConfirmMessage_Text, columnName),
                RcLocalization.ReportColumns_DeleteColumn_ConfirmMessage_Caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (delresult == MessageBoxResult.Yes)
            {
                Messenger.Default.Send(new ReportColumnDeleteArgs { ColumnId = ColumnId });
            }
        }
    }
}
