using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class CallerFilterEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// The <see cref="Selected" /> property's name.
        /// </summary>
        public const string SelectedPropertyName = "Selected";

        private bool selected;

        #region Template/Helper
        private RelayCommand clickCommand;
        private RelayCommand deleteCommand;
        #endregion // #region Template/Helper

        /// <summary>
        /// Sets and gets the CallerFilterId property.
        /// </summary>
        public int CallerFilterId { get; set; }

        /// <summary>
        /// Sets and gets the Number property.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Sets and gets the Selected property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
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

        /// <summary>
        /// Gets the ClickCommand.
        /// </summary>
        public RelayCommand ClickCommand
        {
            get
            {
                return clickCommand ?? (clickCommand = new RelayCommand(OnClickCommand));
            }
        }

        /// <summary>
        /// Gets the DeleteCommand.
        /// </summary>
        public RelayCommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new RelayCommand(OnDeleteCommand));
            }
        }

        /// <summary>
        /// Sets the flag and then announces the click, so setting it from code notifies listeners
        /// as a user click would, even when the value did not change.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        private void OnClickCommand()
        {
            // Only the id is sent; listeners read the current selected state from the entry
            // itself.
            Messenger.Default.Send(new CallerFilterSelectedChangedArgs() { Id = CallerFilterId });
        }

        private void OnDeleteCommand()
        {
            // The number is shown in the confirmation, and the delete request is sent only on Yes;
            // the entry does not remove itself.
            if (MessageBox.Show(string.Format(RcLocalization.CallerFilter_DeleteMessage_Confirm_Text, Number),
                                RcLocalization.CallerFilter_DeleteMessage_Confirm_Caption,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Messenger.Default.Send(new CallerFilterDeleteArgs { Id = CallerFilterId });
            }
        }
    }
}
