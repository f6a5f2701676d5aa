/*
 * Backs one caller filter row in a list, holding an id, a number and a Selected flag. It reports
 * clicks and confirmed deletions by sending messenger messages that carry only the id. The item
 * never changes any collection itself; whoever handles CallerFilterSelectedChangedArgs or
 * CallerFilterDeleteArgs has to act on them.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using System.Windows;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class CallerFilterEntryViewModel : ViewModelBase
    {
        public int CallerFilterId { get; set; }

        public string Number { get; set; }

        #region Selected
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
                // Equal values return early, so setting the current value raises no changing or
                // changed notification.
                if (selected == value)
                    return;
                
                RaisePropertyChanging(SelectedPropertyName);
                selected = value;
                RaisePropertyChanged(SelectedPropertyName);
            }
        }
        #endregion

        #region ClickCommand

        private RelayCommand clickCommand;

        public RelayCommand ClickCommand
        {
            get
            {
                return clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));
            }
        }
        #endregion

        #region DeleteCommand

        private RelayCommand deleteCommand;

        public RelayCommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new RelayCommand(OnDeleteCommand));
            }
        }
        #endregion
        
        /// <summary>
        /// Sets the flag and then always sends the selection message, even when the flag already
        /// had that value.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private void OnClickCommand()
        {
            // The message carries only the id, not the value of Selected.
            Messenger.Default.Send(new CallerFilterSelectedChangedArgs { Id = CallerFilterId });
        }

        private void OnDeleteCommand()
        {
            // Number is formatted into the confirmation text. Only a Yes answer sends the delete
            // message; No leaves the item and its list untouched.
            var messageBoxResult = MessageBox.Show(
                string.Format(RcLocalization.CallerFilter_DeleteMessage_Confirm_Text, Number),
                RcLocalization.CallerFilter_DeleteMessage_Confirm_Caption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning);

            if (messageBoxResult == MessageBoxResult.Yes)
            {
                Messenger.Default.Send(new CallerFilterDeleteArgs { Id = CallerFilterId });
            }
        }

    }
}
