/*
 * View model for one employee row in a list, holding the employee's id, name and number plus a
 * bindable Selected flag. Clicking the row or calling SetSelected sends an
 * EmployeeSelectedChangedArgs message with DataProtectionEmployees_ID on the default messenger.
 * The click alone does not change Selected.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class EmployeeEntryViewModel : ViewModelBase
    {
        public int DataProtectionEmployees_ID { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeNumber { get; set; }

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
                // Equal values return early, so PropertyChanging and PropertyChanged fire only on
                // a real change.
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
        /// Sets the flag and then sends the same message a click would. The message goes out even
        /// when Selected already equals value.
        /// </summary>
        public void SetSelected(bool value)
        {
            Selected = value;
            OnClickCommand();
        }

        void OnClickCommand()
        {
            Messenger.Default.Send(new EmployeeSelectedChangedArgs { Id = DataProtectionEmployees_ID });
        }
    }
}
